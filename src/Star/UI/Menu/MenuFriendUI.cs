/*
 * Drives the friend menu. Setup asks FriendManager for the full friend list, and the reply fills a
 * friend list and a pending-request list, then starts the in-animation, or the out-animation on
 * error. A step machine advanced each frame by Update waits for the animations and the main group,
 * enables input only in Idle, and reports completion through IsMenuEnd. The tab group picks which
 * list is shown and the sort flag picks its order, and both rebuild the visible scroll view
 * through OnClickCategoryButtonCallBack. A ten-character code can be searched and the found player
 * is shown in a cloned list item, while item actions either raise OnFriendRoom or rebuild the
 * lists.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Menu
{
    /// <summary>
    /// FriendUI
    /// </summary>
    public class MenuFriendUI : MenuFriendUIBase
    {
        // ステップ.
        enum eStep
        {
            Hide = 0,
            Wait,
            In,
            Idle,
            Out,
            End
        }

        //=========================
        //    MonoBehaviour
        //      
        //=========================

        [SerializeField]
        private AnimUIPlayer[] m_AnimList = null;

        /// <summary> メインのグループ. </summary>
        [SerializeField]
        private UIGroup m_MainGroup = null;

        /// <summary>
        /// Enabled only while the search input holds exactly ten characters; see
        /// OnEndEditInputField.
        /// </summary>
        [SerializeField]
        private CustomButton m_FindButton = null;

        /// <summary>
        /// Visible on tabs 0 and 1 only; SetUpBoardItem hides it for any other tab index.
        /// </summary>
        [SerializeField]
        private CustomButton m_SortButton = null;
        /// <summary>
        /// Shown when m_Sort is false, while m_SortDSC is shown when it is true, so after a rebuild
        /// one of the pair is active.
        /// </summary>
        [SerializeField]
        private GameObject m_SortASC = null;
        [SerializeField]
        private GameObject m_SortDSC = null;

        /// <summary>
        /// Its SelectIdx chooses the visible list: 0 for friends, 1 for pending requests.
        /// </summary>
        [SerializeField]
        private TabGroup m_TabGroup = null;
        /// <summary>
        /// Scroll view for accepted friends, used when tab 0 is selected.
        /// </summary>
        [SerializeField]
        private ScrollViewBase m_ListView = null;
        /// <summary>
        /// Scroll view for requests sent or received, used when tab 1 is selected.
        /// </summary>
        [SerializeField]
        private ScrollViewBase m_PendingListView = null;

        [SerializeField]
        private InputField m_FindInput = null;

        [SerializeField]
        private Text m_FriendNum = null;

        /// <summary>
        /// One panel per tab index; OnClickCategoryButtonCallBack keeps only the one at SelectIdx
        /// active.
        /// </summary>
        [SerializeField]
        private GameObject[] m_TabSelWindow;

        /// <summary> 友達申請中のプレイヤー. </summary>
        private long m_FindPlayerID;

        /// <summary> FindResultCloner </summary>
        [SerializeField]
        private PrefabCloner m_FindResultCloner;


        // ユーザーCD
        [SerializeField]
        private Text m_UserCode = null;

        /// <summary>
        /// Raised when a list item reports RoomIn; any other item action rebuilds the lists
        /// instead.
        /// </summary>
        public event System.Action OnFriendRoom = null;

        //ソートONOFF
        private bool m_Sort = false;

        /// <summary>
        /// Assigned from m_FindResultCloner when a search succeeds; failed searches and non-RoomIn
        /// item actions hide it when it is set.
        /// </summary>
        private MenuFriendListItem m_FindPlayerData;

        /// <summary>
        /// Starts at Hide, the enum's zero value, so Update does nothing until PlayIn moves it to
        /// In.
        /// </summary>
        private eStep m_Step;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Setup()
        {
            // Cached for ChangeStep, which activates and deactivates this object.
            m_GameObject = gameObject;

            m_ListView.Setup();
            m_PendingListView.Setup();


            m_TabGroup.Setup();
            m_FindInput.text = string.Empty;
            m_UserCode.text = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.MyCode;

            // The menu does not animate in here; OnResponse_GetAll calls PlayIn once the reply
            // arrives, or PlayOut on error.
            SingletonMonoBehaviour<GameSystem>.Inst.FriendMng.Request_GetAll(FriendDefine.eGetAllType.Friend, OnResponse_GetAll);

            // Stays disabled until OnEndEditInputField sees a ten-character code.
            m_FindButton.Interactable = false;

            // With m_Sort false, SetUpBoardItem adds items from the last index down.
            m_Sort = false;
        }

        /// <summary>
        /// 終了したらtrue.
        /// </summary>
        /// <returns>終了したか.</returns>
        public override bool IsMenuEnd()
        {
            // True only after Out has seen both the animations and the main group's close finish,
            // as checked in Update.
            return m_Step == eStep.End;
        }


        /// <summary>
        /// ソート順を変更する
        /// </summary>
        public void OnClickSortButton()
        {
            // Toggles the order: when m_Sort is true it passes Desc, which sets m_Sort to false,
            // and when false it passes Asc, which sets it to true.
            SetSort(m_Sort ? eListSortOrderType.Desc : eListSortOrderType.Asc);
        }

        /// <summary>
        /// ソート順を変更する
        /// </summary>
        public void SetSort(eListSortOrderType order)
        {
            // Invalid leaves both the current order and the shown list untouched.
            if( order == eListSortOrderType.Invalid ){ return; }
            m_Sort = order == eListSortOrderType.Asc ? true : false;
            // Rebuilds the selected tab's scroll view so the new order shows at once.
            OnClickCategoryButtonCallBack();
        }


        /// <summary>
        /// 通信コールバック
        /// </summary>
        /// <param name="isError"></param>
        private void OnResponse_GetAll( bool isError)
        {
            // The lists are rebuilt even on error, from whatever data FriendManager holds.
            RefreshFriendList();
            if (!isError)
            {
                // 開始.
                PlayIn();
            }
            else
            {
                PlayOut();
            }
        }

        /// <summary>
        /// カテゴリーごとにリスト表示
        /// </summary>
        private void RefreshFriendList()
        {
            FriendManager friendManager = SingletonMonoBehaviour<GameSystem>.Inst.FriendMng;

            // 現在の友達の数
            int friendNum = 0;
            // 現在の申請してる友達の数
            int pendingFriendNum = 0;

            // 表示を最新に
            ClearList(eFriendListType.Friend);
            // Both lists are cleared first, so each refresh rebuilds them from FriendManager
            // rather than adding to the old entries.
            ClearList(eFriendListType.Pending);

            // リストを更新
            for (int i = 0; i < friendManager.GetFriendListNum(); i++)
            {
                FriendManager.FriendData data = friendManager.GetFriendDataAt(i);
                // Each entry is bound to OnAction, so presses on its list item come back to this
                // menu.
                IFriendUIData friendUiData = new IFriendUIData(data, OnAction);

                // Friends go to the friend list and proposals in either direction go to the
                // pending list; any other type is left out of both.
                switch (data.m_Type)
                {
                    case FriendDefine.eType.Friend:
                        AddList(eFriendListType.Friend, friendUiData);
                        friendNum++;
                        break;
                    case FriendDefine.eType.SelfPropose:
                    case FriendDefine.eType.OpponentPropose:
                        pendingFriendNum++;
                        AddList(eFriendListType.Pending, friendUiData);
                        break;
                }
            }
            if (m_FriendNum != null)
            {
                // Shows the friend count against the maximum, e.g. 3 friends with a maximum of 50
                // reads "3/50".
                m_FriendNum.text = friendNum.ToString() + "/" + UIUtility.GetFriendListMax();
            }

            // Pushes the refreshed lists into the scroll view of the selected tab.
            OnClickCategoryButtonCallBack();
        }

        //=========================
        //    MonoBehaviour.
        //=========================

        /// <summary>
        /// 更新
        /// </summary>
        private void Update()
        {
            switch (m_Step)
            {
                case eStep.Hide:
                    break;

                case eStep.In:
                    {
                        bool isEnd = true;
                        // An empty m_AnimList counts as finished, so In moves to Idle on the first
                        // Update.
                        for (int i = 0; i < m_AnimList.Length; ++i)
                        {
                            if (!m_AnimList[i].IsEnd)
                            {
                                isEnd = false;
                                break;
                            }
                        }

                        if (isEnd)
                        {
                            ChangeStep(eStep.Idle);
                        }
                    }
                    break;

                case eStep.Idle:
                    break;

                case eStep.Out:
                    {
                        bool isEnd = true;

                        for (int i = 0; i < m_AnimList.Length; ++i)
                        {
                            if (!m_AnimList[i].IsEnd)
                            {
                                isEnd = false;
                                break;
                            }
                        }
                        // Out also waits for the main group's close, so End is reached only after
                        // both have stopped.
                        if(m_MainGroup.IsPlayingInOut)
                        {
                            isEnd = false;
                        }

                        if (isEnd)
                        {
                            ChangeStep(eStep.End);
                        }
                    }
                    break;

                case eStep.End:
                    break;
            }
        }

        //=========================
        //    private func.
        //=========================

        /// <summary>
        /// 状態遷移.
        /// </summary>
        private void ChangeStep(eStep step)
        {
            m_Step = step;

            // Input is enabled only in Idle; every other step turns it off, so presses during
            // transitions have no effect.
            switch (m_Step)
            {
                case eStep.Hide:
                    SetEnableInput(false);
                    // Only Hide deactivates the object; End leaves it active.
                    m_GameObject.SetActive(false);
                    break;

                case eStep.In:
                    m_GameObject.SetActive(true);
                    SetEnableInput(false);
                    break;

                case eStep.Idle:
                    m_GameObject.SetActive(true);
                    SetEnableInput(true);
                    break;

                case eStep.Out:
                    m_GameObject.SetActive(true);
                    SetEnableInput(false);
                    break;

                case eStep.End:
                    SetEnableInput(false);
                    break;
            }
        }

        /// <summary>
        /// 開始
        /// </summary>
        public override void PlayIn()
        {
            // The step changes first, then the animations and the main group start; Update polls
            // their end to reach Idle.
            ChangeStep(eStep.In);

            for (int i = 0; i < m_AnimList.Length; ++i)
            {
                m_AnimList[i].PlayIn();
            }

            m_MainGroup.Open();
        }

        /// <summary>
        /// 終了
        /// </summary>
        public override void PlayOut()
        {
            // Also reached from OnResponse_GetAll on error, so a failed load closes the menu and
            // IsMenuEnd turns true once Out finishes.
            ChangeStep(eStep.Out);
            for (int i = 0; i < m_AnimList.Length; ++i)
            {
                m_AnimList[i].PlayOut();
            }
            m_MainGroup.Close();
        }

        /// <summary>
        /// 戻るボタン
        /// </summary>
        public void OnBackButtonCallBack()
        {
        }

        /// <summary>
        /// FollowCDコピーボタン
        /// </summary>
        public void OnCopyButtonCallBack()
        {
            // Copies the player's own code, the same value Setup shows in m_UserCode.
            Clipboard.value = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.MyCode;
        }

        public void OnEndEditInputField()
        {
            // Only an exact length of 10 enables searching, e.g. 10 characters enables it while 9
            // or 11 disable it; the characters themselves are not checked.
            m_FindButton.Interactable = m_FindInput.text.Length == 10;
        }

        /// <summary>
        /// 検索（申請）ボタン
        /// </summary>
        public void OnFindButtonCallBack()
        {
            // Both sides are upper-cased, so matching the player's own code ignores case.
            string code = m_FindInput.text.ToUpper();

            if( code == SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.MyCode.ToUpper() )
            {
                // Searching one's own code shows an OK message instead of sending a request.
                SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(
                    CommonMessageWindow.eType.OK,
                    eText_MessageDB.FriendConfirmSearchTitle,
                    eText_MessageDB.FriendConfirmSearchOwnID);
            }
            else
            {
                // The upper-cased code is sent, and OnResponse_Search reads the result from
                // FriendMng.SearchedFriendData.
                SingletonMonoBehaviour<GameSystem>.Inst.FriendMng.Request_Search(
                    code,
                    OnResponse_Search
                );
            }
        }
        /// <summary>
        /// Wrapper for the last search result, bound to OnAction like the list entries.
        /// </summary>
        private IFriendUIData m_FindPlayer;
        private void OnResponse_Search(bool isError)
        {
            if( !isError )
            {
                if(m_FindResultCloner != null)
                {
                    // The result item is taken from the cloner on each successful search.
                    m_FindPlayerData = m_FindResultCloner.GetInst<MenuFriendListItem>();
                }
                m_FindPlayer = new IFriendUIData(SingletonMonoBehaviour<GameSystem>.Inst.FriendMng.SearchedFriendData, OnAction);
                m_FindPlayerData.gameObject.SetActive(true);
                m_FindPlayerData.SetItemData(m_FindPlayer);
            }
            else
            {
                if(m_FindPlayerData != null)
                {
                    // A failed search hides the previous result, so an earlier player is no longer
                    // shown.
                    m_FindPlayerData.gameObject.SetActive(false);
                }
            }
        }


        /// <summary>
        /// カテゴリーリストボタン.
        /// </summary>
        public void OnClickCategoryButtonCallBack()
        {
			// Only the panel whose index equals SelectIdx is active; if SelectIdx is outside the
			// array, all panels are hidden.
			for (int i = 0; i < m_TabSelWindow.Length; i++)
			{
				if (i == m_TabGroup.SelectIdx)
				{
					m_TabSelWindow[i].SetActive(true);
				}
				else {
					m_TabSelWindow[i].SetActive(false);
				}
			}
            SetUpBoardItem(m_TabGroup.SelectIdx);
        }


        /// <summary>
        /// 一覧からスクロールビューにセット
        /// </summary>
        /// <param name="ftabno"></param>
        private void SetUpBoardItem(int ftabno)
        {
            int lp;
            //フレンドかフレンド申請一覧か
            ScrollViewBase lscroll = null;

            eFriendListType type;
            // Tab 0 shows friends and tab 1 pending requests; any other index hides the sort
            // button and leaves lscroll null, so no scroll view is touched.
            switch (ftabno)
            {
                case 0:
                    type = eFriendListType.Friend;
                    lscroll =  m_ListView;
                    m_SortButton.gameObject.SetActive(true);
                    break;
                 case 1:
                    type = eFriendListType.Pending;
                    lscroll = m_PendingListView;
                    m_SortButton.gameObject.SetActive(true);
                    break;
                default:
                    m_SortButton.gameObject.SetActive(false);
                    type = eFriendListType.Invalid;
                    break;
            }
            if (lscroll != null)
            {
                // The indicators follow m_Sort: m_SortASC when it is false, m_SortDSC when it is
                // true.
                m_SortASC.SetActive(!m_Sort);
                m_SortDSC.SetActive(m_Sort);

                // 所持数取得.
                int listNum = HowManyListItems(type);

                // The view is emptied before refilling, so each call replaces its contents.
                lscroll.RemoveAll();

                // m_Sort true adds items in stored order and false adds them in reverse; with
                // three items that is 0, 1, 2 versus 2, 1, 0.
                if (m_Sort)
                {
                    for (lp = 0; lp < listNum; lp++)
                    {
                        lscroll.AddItem(GetListItem(type, lp));
                    }
                }
                else
                {
                    for (lp = listNum - 1; lp >= 0; lp--)
                    {
                        lscroll.AddItem(GetListItem(type, lp));
                    }
                }
            }
        }

        private void OnAction(MenuFriendListItem.eAction action)
        {
            // RoomIn only raises OnFriendRoom. Any other action rebuilds both lists from
            // FriendManager's current data without a new request, then hides the search result
            // item.
            if (action == MenuFriendListItem.eAction.RoomIn) {

                // フレンドボタンが押された
                Action_Ext.Call(OnFriendRoom);
            }
            else { 

                // ここにきたらリフレッシュ
                RefreshFriendList();
                if (m_FindPlayerData != null)
                {
                    m_FindPlayerData.gameObject.SetActive(false);
                }
            }

        }
    }
}
