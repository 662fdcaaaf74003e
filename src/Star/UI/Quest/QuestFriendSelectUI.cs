/*
 * Menu for picking a support character. Setup refreshes the friend manager's support list,
 * prepares the scroll and fills it through Apply, using the title read from the filter settings.
 * Update moves through Hide, In, Idle, Out and End as the animation players and the main group
 * finish, and IsMenuEnd reports End. Clicks do not close the menu. They store the choice in
 * SelectButton, SelectFriendData and SelectSupport and raise OnClickButton so the owner can act.
 * Reloads are limited by a countdown that Update reduces each frame.
 */
using UnityEngine;
using UnityEngine.UI;

using Star.UI.Global;

using PlayerResponseTypes;
using System.Collections.Generic;

namespace Star.UI.Quest
{
    public class QuestFriendSelectUI : MenuUIBase
    {
        /// <summary>
        /// Seconds a reload blocks the next one; Update counts it down using Time.deltaTime.
        /// </summary>
        const float RELOAD_WAIT = 15f;

        public enum eButton
        {
            None = -1,

            Back,
            Friend,
        }

        enum eStep
        {
            Hide = 0,

            In,
            Idle,
            Out,
            End,
        }

        eStep m_Step;
        eButton m_SelectButton = eButton.None;
        public eButton SelectButton { get { return m_SelectButton; } }

        FriendManager.FriendData m_SelectFriendData;
        public FriendManager.FriendData SelectFriendData { get { return m_SelectFriendData; } }

        UserSupportData m_SelectSupport;
        public UserSupportData SelectSupport { get { return m_SelectSupport; } }

        /// <summary>
        /// Starts at zero, so the first reload is accepted at once.
        /// </summary>
        float m_ReloadWaitTime;

        [SerializeField]
        AnimUIPlayer[] m_AnimUIPlayerArray;

        [SerializeField]
        UIGroup m_MainGroup;

        [SerializeField]
        ScrollViewBase m_Scroll;

        /// <summary>
        /// The title last given to Apply. Refresh reuses it, while ChangeTitle reads the title
        /// again from settings.
        /// </summary>
        eTitleType m_SelectTitle = eTitleType.None;

        [SerializeField]
        ContentTitleLogo m_TitleLogo;

        /// <summary>
        /// Active only when the applied title is None.
        /// </summary>
        [SerializeField]
        GameObject m_RandomTitle;

        /// <summary>
        /// Raised by the back, friend and no-friend callbacks after they store the choice. The menu
        /// itself does not play out.
        /// </summary>
        public event System.Action OnClickButton;
        /// <summary>
        /// Raised only when a reload is accepted.
        /// </summary>
        public event System.Action OnClickReloadButton;

        public void Setup()
        {
            if (SingletonMonoBehaviour<GameSystem>.Inst == null
                || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
            {
                Debug.LogError("GameSystem is failed.");
                return;
            }

            // The support list refresh is requested before the scroll is built by Apply below.
            SingletonMonoBehaviour<GameSystem>.Inst.FriendMng.RefreshFriendSupportList();

            m_Scroll.Setup();

            eTitleType title = GetTitle();
            Apply(title);
        }

        public void Refresh()
        {
            Apply(m_SelectTitle);
        }

        /// <summary>
        /// Takes the first set flag and maps index i to (eTitleType)(i - 1); for example, index 3
        /// gives title 2. Later flags are ignored. If that title is neither None nor present in
        /// TitleListDB, or no flag is set, the result is None.
        /// </summary>
        eTitleType GetTitle()
        {
            bool[] flags = SingletonMonoBehaviour<GameSystem>.Inst.UISettings.GetFilterFlagsWithAll(UISettings.eUsingType_Filter.SupportTitle, UISettings.eFilterCategory.TitleSelect);
            for (int i = 0; i < flags.Length; i++)
            {
                if (flags[i])
                {
                    eTitleType title = (eTitleType)(i - 1);
                    if(title == eTitleType.None || TitleListDB_Ext.IsExist(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TitleListDB, title))
                    {
                        return title;
                    }
                    else
                    {
                        return eTitleType.None;
                    }
                }
            }

            return eTitleType.None;
        }

        /// <summary>
        /// Rebuilds the rows from scratch. FilterFriendList fills two lists for the title and the
        /// selected party's manager ID, and row i pairs friendDataList[i] with supports[i]. The
        /// supports list must therefore be at least as long as the friend list.
        /// </summary>
        void Apply(eTitleType title)
        {
            m_SelectTitle = title;

            if (m_SelectTitle == eTitleType.None) { m_RandomTitle.SetActive(true); }
            else { m_RandomTitle.SetActive(false); }

            m_Scroll.RemoveAll();

            List<FriendManager.FriendData> friendDataList = new List<FriendManager.FriendData>();
            List<UserSupportData> supports = new List<UserSupportData>();

            // SelectedPartyIndex must be a valid index into UserBattlePartyDatas, or the lookup
            // throws.
            int partyIndex = LocalSaveData.Inst.SelectedPartyIndex;
            long mng_id = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas[partyIndex].MngID;

            bool isFlter = SingletonMonoBehaviour<GameSystem>.Inst.FriendMng.FilterFriendList(m_SelectTitle, mng_id, ref friendDataList, ref supports);

            // When filtering returns false, the scroll stays empty, but the logo below is still
            // updated.
            if (isFlter)
            {
                for (int i = 0; i < friendDataList.Count; i++)
                {
                    QuestFriendSelectItemData item_data = new QuestFriendSelectItemData(friendDataList[i], supports[i], OnClickFriendButtonCallBack);

                    m_Scroll.AddItem(item_data);
                }
            }

            m_TitleLogo.Apply(title);
        }

        void Update()
        {
            // The countdown runs every frame while the object is active, whatever the step is.
            if(m_ReloadWaitTime > 0f) { m_ReloadWaitTime -= Time.deltaTime; }

            switch (m_Step)
            {
                case eStep.Hide:
                    {

                    }
                    break;

                case eStep.In:
                    {
                        bool isPlayInEnd = true;

                        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                        {
                            // Only a player still in STATE_IN holds the step back. A player in any
                            // other state counts as finished.
                            if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
                            {
                                isPlayInEnd = false;
                                break;
                            }
                        }

                        // The main group must also have finished its in animation before input is
                        // enabled in Idle.
                        if(!m_MainGroup.IsDonePlayIn)
                        {
                            isPlayInEnd = false;
                        }

                        if(isPlayInEnd)
                        {
                            ChangeStep(eStep.Idle);
                        }
                    }
                    break;

                case eStep.Idle:
                    {

                    }
                    break;

                case eStep.Out:
                    {
                        bool isPlayOutEnd = true;

                        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                        {
                            // Mirrors the In check: only STATE_OUT counts as still playing, and
                            // the main group must also finish its out animation.
                            if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
                            {
                                isPlayOutEnd = false;
                                break;
                            }
                        }

                        if(!m_MainGroup.IsDonePlayOut)
                        {
                            isPlayOutEnd = false;
                        }

                        if(isPlayOutEnd)
                        {
                            ChangeStep(eStep.End);
                        }
                    }
                    break;

                case eStep.End:
                    {

                    }
                    break;
            }

        }

        /// <summary>
        /// Stores the step and applies its side effects. Idle is the only step that enables input,
        /// and Hide is the only one that deactivates the object.
        /// </summary>
        void ChangeStep(eStep step)
        {
            m_Step = step;
            switch(m_Step)
            {
                case eStep.Hide:
                    {
                        SetEnableInput(false);
                        gameObject.SetActive(false);
                    }
                    break;
                // PlayIn only starts the animation players, so the main group is opened here when
                // the In step begins.
                case eStep.In:
                    {
                        gameObject.SetActive(true);
                        SetEnableInput(false);

                        //インしてない状態でアウトが呼ばれ、AnimUIPlayer.Playedが127から進まないまま演出終了したケースがあったので
                        m_MainGroup.Open();
                    }
                    break;
                case eStep.Idle:
                    {
                        gameObject.SetActive(true);
                        SetEnableInput(true);
                    }
                    break;
                // The main group is closed here when the Out step begins.
                case eStep.Out:
                    {
                        gameObject.SetActive(true);
                        SetEnableInput(false);

                        //インしてない状態でアウトが呼ばれ、AnimUIPlayer.Playedが127から進まないまま演出終了したケースがあったので
                        m_MainGroup.Close();
                    }
                    break;
                // End leaves the object active. The owner notices the end through IsMenuEnd.
                case eStep.End:
                    {
                        
                        SetEnableInput(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// The step changes first, so the main group opens before the animation players start.
        /// </summary>
        public override void PlayIn()
        {
            ChangeStep(eStep.In);
            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
            {
                m_AnimUIPlayerArray[i].PlayIn();
            }
        }

        public override void PlayOut()
        {
            ChangeStep(eStep.Out);
            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
            {
                m_AnimUIPlayerArray[i].PlayOut();
            }
        }

        public override bool IsMenuEnd()
        {
            return m_Step == eStep.End;
        }

        /// <summary>
        /// SelectFriendData and SelectSupport keep any values an earlier friend click stored, so
        /// check SelectButton first.
        /// </summary>
        public void OnClickBackButtonCallBack()
        {
            m_SelectButton = eButton.Back;

            OnClickButton?.Call();
        }

        public void OnClickFriendButtonCallBack(FriendManager.FriendData friendData, UserSupportData support)
        {
            m_SelectButton = eButton.Friend;
            m_SelectFriendData = friendData;
            m_SelectSupport = support;

            OnClickButton?.Call();
        }

        /// <summary>
        /// Choosing no friend also reports eButton.Friend. The owner tells it apart from a real
        /// pick by the null friend and support data.
        /// </summary>
        public void OnClickNoFriendButtonCallBack()
        {
            m_SelectButton = eButton.Friend;
            m_SelectFriendData = null;
            m_SelectSupport = null;

            OnClickButton?.Call();
        }

        /// <summary>
        /// When the title filter window finishes, ChangeTitle reads the title again from the
        /// settings and rebuilds the list.
        /// </summary>
        public void OpenTitleFilterWindow()
        {
            SingletonMonoBehaviour<GameSystem>.Inst.OverlayUIMng.Open(OverlayUIPlayerManager.eOverlaySceneID.Filter, new FilterUIArg(UISettings.eUsingType_Filter.SupportTitle
                , () =>
                {
                    ChangeTitle();
                }));
        }

        public void ChangeTitle()
        {
            Apply(GetTitle());
        }

        /// <summary>
        /// A reload is allowed only after the countdown reaches zero. It then refreshes the support
        /// list, restarts the 15 second wait and raises OnClickReloadButton; this method does not
        /// rebuild the scroll. For example, a click at 0 s and another at 10 s show the error
        /// message, while a click after 15 s reloads.
        /// </summary>
        public void OnClickReloadButtonCallBack()
        {
            if(m_ReloadWaitTime <= 0f)
            {
                SingletonMonoBehaviour<GameSystem>.Inst.FriendMng.RefreshFriendSupportList();
                m_ReloadWaitTime = RELOAD_WAIT;

                OnClickReloadButton?.Call();
            }
            else
            {
                SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, eText_MessageDB.QuestFriendListReloadTitle, eText_MessageDB.QuestFriendListReloadMessageErr);
            }
        }

        /// <summary>
        /// The support filter and sort windows both call back into Refresh, which keeps the current
        /// title.
        /// </summary>
        public void OpenFilterWindow()
        {
            SingletonMonoBehaviour<GameSystem>.Inst.OverlayUIMng.Open(OverlayUIPlayerManager.eOverlaySceneID.Filter, new FilterUIArg(UISettings.eUsingType_Filter.SupportSelect, OnExecuteFilter));
        }

        /// <summary>
        /// Rebuilds the list using the last applied title; the filter settings are read inside
        /// FilterFriendList and Apply.
        /// </summary>
        public void OnExecuteFilter()
        {
            Refresh();
        }

        public void OpenSortWindow()
        {
            SingletonMonoBehaviour<GameSystem>.Inst.OverlayUIMng.Open(OverlayUIPlayerManager.eOverlaySceneID.Sort, new SortUIArg(UISettings.eUsingType_Sort.SupportSelect, OnExecuteSort));
        }

        public void OnExecuteSort()
        {
            Refresh();
        }

    }
}
