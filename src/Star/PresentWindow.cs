/*
 * Shows the player's gift box as a scrolling list, with a normal view of pending gifts and a
 * history view of received ones, and turns item clicks and the bulk-receive button into events for
 * an outside handler to act on. Refresh copies and sorts gifts from the present manager into
 * display data. ExecuteFilter narrows the pending list by the saved deadline and type filter
 * flags, and SetMode rebuilds the scroll from whichever list the mode selects. Before a receive is
 * raised, gifts whose character the user already owns open a yes/no dialog, and the pending ID or
 * ID list waits in fields until the answer arrives. Switching views closes the group first and
 * reopens it from Update once the close animation is done.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WebAPIRequest;
using UI;

namespace Star
{
	namespace UI
	{
        namespace Present
        {
            public class PresentWindow : UIGroup
            {
                /// <summary>
                /// Cap on how many gifts one bulk receive sends; it is also passed into the
                /// description text in Setup. With 150 gifts shown, the bulk button collects only
                /// the first 99.
                /// </summary>
                private const int MULTIMAX = 99;

                [SerializeField]
                private ScrollViewBase m_Scroll;

                [SerializeField]
                private GameObject m_NormalObj;

                [SerializeField]
                private GameObject m_HistoryObj;

                [SerializeField]
                private PresentResultGroup m_ResultGroup;

                [SerializeField]
                private CustomButton m_GetMultiButton;

                [SerializeField]
                private Text m_DescriptText;

                /// <summary> 一括受け取りボタン </summary>
                public CustomButton GetMultiButton { get { return m_GetMultiButton; } }

                /// <summary> 一括受け取りOK？ </summary>
                public bool IsGetMulti
                {
                    get
                    {
                        // The single-gift ID is reset to -1 whenever the bulk path starts, so this
                        // is true when no single gift is waiting on the dialog, including before
                        // any click.
                        return (m_ReadyGetMngID == -1);
                    }
                }

                public enum eMode
                {
                    Normal,
                    History,
                }

                /// <summary>
                /// All pending gifts in sorted order, rebuilt by Refresh; the filter reads from it
                /// and never changes it.
                /// </summary>
                List<PresentScrollItemData> m_DataList = new List<PresentScrollItemData>();
                /// <summary>
                /// Subset of m_DataList that passes the current filter flags; it feeds the normal
                /// view and the bulk receive. ExecuteFilter replaces it with a new list rather than
                /// clearing it.
                /// </summary>
                List<PresentScrollItemData> m_FilteredDataList = new List<PresentScrollItemData>();
                /// <summary>
                /// Received gifts, shown in the history view without any filtering.
                /// </summary>
                List<PresentScrollItemData> m_HistoryList = new List<PresentScrollItemData>();

                /// <summary>
                /// Mode the scroll was last built for, or the mode to show once a reserved reopen
                /// runs in Update.
                /// </summary>
                eMode m_Mode;
                public event System.Action<long> OnClickExecuteGet;
                public event System.Action<List<long>> OnClickGetMultiButton;
                public event System.Action OnEndResultWindow;

                /// <summary>
                /// Gift chosen by a single click, held until the owned-character dialog answers; -1
                /// means the pending request is a bulk one or there is none.
                /// </summary>
                long m_ReadyGetMngID = -1;
                /// <summary>
                /// IDs gathered by the bulk button, held for the dialog. A single click clears this
                /// list and the bulk path resets the single ID, so only one of the two pending
                /// values is in use at a time.
                /// </summary>
                List<long> m_ReadyGetMngIDList = new List<long>();

                /// <summary>
                /// Set by the mode buttons so that Update reopens the window once the close
                /// animation ends.
                /// </summary>
                bool m_ReserveOpen = false;

                /// <summary>
                /// Call before showing the window. The scroll must be set up before Refresh,
                /// because Refresh ends in SetMode, which adds items to it; the window then starts
                /// in the normal view.
                /// </summary>
                public void Setup()
                {
                    m_Scroll.Setup();
                    Refresh();
                    SetMode(eMode.Normal);
                    // When the result window closes, the event is forwarded to listeners of
                    // OnEndResultWindow.
                    m_ResultGroup.OnEnd += OnEndResultCallBack;
                    m_DescriptText.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.PresentDescript, MULTIMAX);
                }



                public override void Update()
                {
                    base.Update();

                    // The mode change waits here until the close started by a mode button has
                    // fully played out, so the list is swapped while the window is hidden.
                    if (IsDonePlayOut)
                    {
                        if (m_ReserveOpen == true)
                        {
                            m_ReserveOpen = false;

                            // m_Mode was already set by the button; SetMode rebuilds the scroll
                            // contents for that mode before the window opens again.
                            SetMode(m_Mode);

                            Open();
                        }
                    }
                }


                void OnEndResultCallBack()
                {
                    if (OnEndResultWindow != null)
                    {
                        OnEndResultWindow();
                    }
                }


                #region Refresh Functions
                /// <summary>
                /// Wraps one gift in scroll display data. The deadline flag is the inverse of the
                /// indefinite-period flag, so a gift with no expiry gets false and is governed by
                /// the NoDeadLine filter.
                /// </summary>
                PresentScrollItemData DataToUIData(PresentManager.PresentData data, bool isHistory)
                {
                    PresentScrollItemData pData = new PresentScrollItemData(data.m_MngID,data.m_Type, data.m_ID, data.m_Title, data.m_Message, isHistory, (data.m_IsIndefinitePeriod == false), data.m_Date, data.m_ReceivedDate, data.m_CreatedDate);

                    return pData;
                }


                /// <summary>
                /// Reloads both lists from the present manager. It refilters and rebuilds the
                /// scroll in the current mode, so a call after the box changes updates what is
                /// shown.
                /// </summary>
                public void Refresh()
                {
                    List < PresentManager.PresentData > list = new List<PresentManager.PresentData>();

                    // The list for ePresentType.None is copied into a local list, so the sort
                    // below works on the copy and uses the default comparer of PresentData.
                    for (int i = 0; i < GameSystem.Inst.PresentMng.GetPresentList(ePresentType.None).Count;i++)
                    {
                        list.Add(GameSystem.Inst.PresentMng.GetPresentList(ePresentType.None)[i]);
                    }

                    //システム的にプレゼントを全件取る想定なので、相変わらずだけど全部取得してソートしてます
                    list.Sort();

                    m_DataList.Clear();

                    for (int i = 0; i < list.Count; i++)
                    {
                        PresentScrollItemData pData = DataToUIData(list[i], false);

                        m_DataList.Add(pData);
                    }

                    // Enabled when any pending gift exists. ExecuteFilter below overwrites this
                    // with the filtered count, except during the gift-receive tutorial step, where
                    // it returns early.
                    m_GetMultiButton.Interactable = (m_DataList.Count > 0);


                    // The history list is used in the order it is returned, without sorting.
                    list = GameSystem.Inst.PresentMng.GetHistoryList();

                    m_HistoryList.Clear();

                    for (int i = 0; i < list.Count; i++)
                    {
                        PresentScrollItemData pData = DataToUIData(list[i], true);

                        m_HistoryList.Add(pData);
                    }


                    // Filtering runs before SetMode so that the normal view is built from the
                    // fresh data.
                    ExecuteFilter();
                    SetMode(m_Mode);
                }


                /// <summary>
                /// Stores the mode, shows the matching header object and refills the scroll from
                /// scratch. In both views every item gets OnClickExecuteGetCallBack as its click
                /// handler.
                /// </summary>
                void SetMode(eMode mode)
                {
                    m_Mode = mode;

                    switch (mode)
                    {
                        case eMode.Normal:
                            m_NormalObj.SetActive(true);
                            m_HistoryObj.SetActive(false);

                            // The scroll is cleared first, so rebuilding after each filter or
                            // refresh does not stack duplicate items.
                            m_Scroll.RemoveAll();
                            if (m_FilteredDataList != null)
                            {
                                for (int i = 0; i < m_FilteredDataList.Count; i++)
                                {
                                    m_FilteredDataList[i].m_OnClick = OnClickExecuteGetCallBack;
                                    m_Scroll.AddItem(m_FilteredDataList[i]);
                                }
                            }

                            break;


                        case eMode.History:
                            m_NormalObj.SetActive(false);
                            m_HistoryObj.SetActive(true);
                            m_Scroll.RemoveAll();
                            if (m_HistoryList != null)
                            {
                                for (int i = 0; i < m_HistoryList.Count; i++)
                                {
                                    m_HistoryList[i].m_OnClick = OnClickExecuteGetCallBack;
                                    m_Scroll.AddItem(m_HistoryList[i]);
                                }
                            }
                            break;

                    }

                }

                #endregion

                #region Execute Functions

                /// <summary>
                /// Handles a click on one gift. The bulk list is cleared and the ID stored, so the
                /// dialog answer knows a single gift is pending. A gift that duplicates an owned
                /// character goes to the dialog; any other gift is raised straight to
                /// OnClickExecuteGet.
                /// </summary>
                void OnClickExecuteGetCallBack(long mngID)
                {
                    m_ReadyGetMngIDList.Clear();

                    m_ReadyGetMngID = mngID;

                    int charaID = CheckHaveChara(mngID);
                    if (charaID != -1)
                    {
                        ConfirmCharaConv();
                        return;
                    }

                    if (OnClickExecuteGet != null)
                    {
                        OnClickExecuteGet(mngID);
                    }
                }

                /// <summary>
                /// Bulk receive gathers IDs from the filtered list in display order, up to
                /// MULTIMAX, and asks once if any of them is an owned character; if none is, the
                /// list is sent without a dialog. An empty filtered list passes an empty list on.
                /// </summary>
                public void OnClickGetMultiButtonCallBack()
                {
                    m_ReadyGetMngIDList.Clear();

                    m_ReadyGetMngID = -1;

                    bool isNeedShowDialog = false;

                    for (int i = 0; i < m_FilteredDataList.Count; i++)
                    {
                        m_ReadyGetMngIDList.Add(m_FilteredDataList[i].m_PresentMngID);

                        int charaID = CheckHaveChara(m_FilteredDataList[i].m_PresentMngID);
                        if (charaID != -1)
                        {
                            isNeedShowDialog = true;
                        }

                        // The check follows the add, so with 150 gifts the loop stops at exactly
                        // 99 IDs, and a list of 40 is taken whole. Only gifts within that cap are
                        // checked for owned characters.
                        if (m_ReadyGetMngIDList.Count >= MULTIMAX)
                        {
                            break;
                        }
                    }
                    if (isNeedShowDialog)
                    {
                        ConfirmCharaConv();
                        return;
                    }

                    CallGetMultiButton(m_ReadyGetMngIDList);
                }
                #endregion

                #region WindowUtility

                /// <summary>
                /// プレゼントをもらう前にアルターに変えるリスト
                /// </summary>
                public int CheckHaveChara(long presentMngID)
                {
                    // Returns the character ID when the gift is a character the user already owns,
                    // found by a linear scan of the user's characters. It returns -1 for a missing
                    // gift, a non-character gift or an unowned character; callers only compare the
                    // result with -1.
                    PresentManager.PresentData data = GameSystem.Inst.PresentMng.GetPresentData(presentMngID);

                    if (data != null && data.m_Type == ePresentType.Chara)
                    {
                        for (int i = 0; i < GameSystem.Inst.UserDataMng.UserCharaDatas.Count; i++)
                        {
                            int charaID = GameSystem.Inst.UserDataMng.UserCharaDatas[i].Param.CharaID;
                            if (charaID == data.m_ID)
                            {
                                return charaID;
                            }
                        }
                    }

                    return -1;
                }


                /// <summary>
                /// 確認ウィンドウを開く
                /// </summary>
                public void ConfirmCharaConv()
                {
                    // Opens a yes/no message box whose answer comes back through
                    // OnConfirmCharaConv. Whichever request is pending stays in the
                    // m_ReadyGetMngID fields until then.
                    GameSystem.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.YES_NO, "プレゼントの受け取り", GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.PresentAltConfirm), null, OnConfirmCharaConv);
                }

                /// <summary>
                /// Button 0 sends the pending request unchanged, checking the single gift first.
                /// With any other button, a bulk request drops every gift that duplicates an owned
                /// character and sends the rest, which can be an empty list; a single gift is not
                /// sent. For example, bulk IDs 5, 6 and 7, where 6 is an owned character, become 5
                /// and 7.
                /// </summary>
                void OnConfirmCharaConv(int btn)
                {
                    if (btn == 0)
                    {
                        if (m_ReadyGetMngID != -1)
                        {
                            if (OnClickExecuteGet != null)
                            {
                                OnClickExecuteGet(m_ReadyGetMngID);
                            }
                        }
                        else if (m_ReadyGetMngIDList.Count > 0)
                        {
                            CallGetMultiButton(m_ReadyGetMngIDList);
                        }
                    }
                    else
                    {
                        if (m_ReadyGetMngIDList.Count > 0)
                        {
                            List<long> require = new List<long>();

                            for (int j = 0; j < m_ReadyGetMngIDList.Count; j++)
                            {
                                if (CheckHaveChara(m_ReadyGetMngIDList[j]) == -1)
                                {
                                    require.Add(m_ReadyGetMngIDList[j]);
                                }
                            }

                            // The filtered list replaces the stored one, so afterwards
                            // m_ReadyGetMngIDList holds only what was sent.
                            m_ReadyGetMngIDList = require;

                            CallGetMultiButton(m_ReadyGetMngIDList);
                        }
                    }
                }


                /// <summary>
                /// Shared exit for every bulk send. During the SignupComplete_NextIsPresentGet
                /// tutorial step it turns on the tutorial dark overlay before raising
                /// OnClickGetMultiButton.
                /// </summary>
                void CallGetMultiButton(List<long> presentMngIDs)
                {
                    GameSystem gameSys = GameSystem.Inst;
                    eTutorialSeq seq = gameSys.TutorialMng.GetTutoarialSeq();
                    if (seq == eTutorialSeq.SignupComplete_NextIsPresentGet)
                    {
                        gameSys.TutorialMessage.SetEnableDark(true, 0.1f, false);
                    }


                    if (OnClickGetMultiButton != null)
                    {
                        OnClickGetMultiButton(presentMngIDs);
                    }
                }
                #endregion

                /// <summary>
                /// Shows the received gifts in the result group; when that group ends,
                /// OnEndResultCallBack relays it.
                /// </summary>
                public void OpenResult(List<PresentManager.PresentData>  list)
                {
                    m_ResultGroup.Open(list);
                }

                //モード切り替え用のイベント

                #region ModeChange Events
                //履歴ボタン用のイベント
                public void OnClickHistoryButtonCallBack()
                {
                    // Only the mode is stored here. Update rebuilds the view after Close finishes
                    // and then reopens the window.
                    m_ReserveOpen = true;
                    m_Mode = eMode.History;
                    Close();
                }

                //戻るボタン用のイベント
                public void OnClickReturnButtonCallBack()
                {

                    // Same deferred switch as the history button, going back to the pending-gift
                    // view.
                    m_ReserveOpen = true;
                    m_Mode = eMode.Normal;
                    Close();

                }
                #endregion

                #region Filter Functions

                /// <summary>
                /// The filter overlay is given ExecuteFilter as its callback, so applying filters
                /// rebuilds the current view.
                /// </summary>
                public void OpenFilterWindow()
                {
                    GameSystem.Inst.OverlayUIMng.Open(OverlayUIPlayerManager.eOverlaySceneID.Filter, new FilterUIArg(UISettings.eUsingType_Filter.Present, ExecuteFilter), null, null);
                }


                /// <summary>
                /// フィルター処理メイン
                /// </summary>
                public void ExecuteFilter()
                {
                    //データ削除
                    m_FilteredDataList = new List<PresentScrollItemData>();

                    //チュートリアル用処理
                    GameSystem gameSys = GameSystem.Inst;
                    // During the gift-receive tutorial step every pending gift is shown regardless
                    // of the saved filters. This path returns before the button and scroll updates
                    // below, so the scroll is rebuilt only if the caller then calls SetMode, as
                    // Refresh does.
                    eTutorialSeq seq = gameSys.TutorialMng.GetTutoarialSeq();
                    if (seq == eTutorialSeq.SignupComplete_NextIsPresentGet)
                    {

                        for (int i = 0; i < m_DataList.Count; i++)
                        {
                            m_FilteredDataList.Add(m_DataList[i]);
                        }

                        return;
                    }

                    for (int i = 0; i < m_DataList.Count; i++)
                    {
                        // Gifts without an expiry are hidden unless the "no deadline" flag is on.
                        if (!(GameSystem.Inst.UISettings.GetFilterFlagWithAll(UISettings.eUsingType_Filter.Present, UISettings.eFilterCategory.DeadLine, (int)UISettings.eFilterFlag_PresentDeadLine.NoDeadLine)) && m_DataList[i].m_IsExistDeadline == false)
                        {
                            //NoDeadLineフィルターが選択されていなかったらスルー
                            continue;
                        }

                        // Mirror of the check above for gifts that have an expiry: they pass only
                        // when the ExistDeadLine flag is on. With both flags off, no gift passes.
                        if (!(GameSystem.Inst.UISettings.GetFilterFlagWithAll(UISettings.eUsingType_Filter.Present, UISettings.eFilterCategory.DeadLine, (int)UISettings.eFilterFlag_PresentDeadLine.ExistDeadLine)) && m_DataList[i].m_IsExistDeadline == true)
                        {
                            //DeadLineフィルターが選択されていなかったらスルー
                            continue;
                        }

                        // Gift types other than Chara, Weapon, Item and Gold all share the Etc
                        // flag; the switch always replaces the initial Chara value.
                        UISettings.eFilterFlag_PresentType presentType = UISettings.eFilterFlag_PresentType.Chara;

                        //フィルター内挿げ替え処理
                        switch (m_DataList[i].m_Type)
                        {
                            case ePresentType.Chara:
                                presentType = UISettings.eFilterFlag_PresentType.Chara;
                                break;
                            case ePresentType.Weapon:
                                presentType = UISettings.eFilterFlag_PresentType.Weapon;
                                break;
                            case ePresentType.Item:
                                presentType = UISettings.eFilterFlag_PresentType.Item;
                                break;
                            case ePresentType.Gold:
                                presentType = UISettings.eFilterFlag_PresentType.Gold;
                                break;
                            default:
                                presentType = UISettings.eFilterFlag_PresentType.Etc;
                                break;
                        }

                        // A gift is kept only if both its deadline flag and its type flag are on;
                        // for example, a weapon with an expiry needs ExistDeadLine and Weapon.
                        if (!(GameSystem.Inst.UISettings.GetFilterFlagWithAll(UISettings.eUsingType_Filter.Present, UISettings.eFilterCategory.PresentType, (int)presentType)))
                        {
                            continue;
                        }

                        //フィルターに引っかかったリストに入れる
                        m_FilteredDataList.Add(m_DataList[i]);


                    }

                    // The bulk button follows the filtered count, because bulk receive sends only
                    // filtered gifts.
                    m_GetMultiButton.Interactable = (m_FilteredDataList.Count > 0);

                    // Rebuilds the scroll so the normal view shows the new subset; in history mode
                    // this only refills the history items.
                    SetMode(m_Mode);
                }
                #endregion
            }
        }
    }
}
