/*
 * Runs the mission screen: four tabs, each backed by its own scroll view and MissionScroll list,
 * plus an entry and exit sequence driven by a UIStateController. Setup registers the Hide, In,
 * Main, Out and End transitions, labels the tabs, puts a badge on each tab, builds the four lists
 * and selects Day. A category's integer value is used directly as the index into the scroll
 * objects and lists, so tab i, category value i and list i must match. The lists exist only
 * between Setup and PlayOut. Update waits on the animations, raises OnEnd and refreshes the
 * time-limit info once per second while in Main.
 */
using Star.UI.Mission;
using System;
using UnityEngine;

namespace Star.UI.Mission
{
    public class MissionUI : MenuUIBase
    {
        /// <summary>
        /// Anchored position of each tab's badge inside its tab button.
        /// </summary>
        private const int BADGE_POS_X = 108;
        private const int BADGE_POS_Y = -4;

        //状態
        private enum eUIState
        {
            Hide = 0,
            In,
            Out,
            End,
            Main,

            /// <summary>
            /// Count of states, passed to UIStateController.Setup as its size.
            /// </summary>
            Num,
        }

        [SerializeField]
        private UIStateController m_StateController;

        [SerializeField]
        private AnimUIPlayer[] m_AnimList;

        [SerializeField]
        private UIGroup m_MainWindow;

        [SerializeField]
        private TabGroup m_TabWindow;

        [SerializeField]
        private ScrollViewBase m_ScrollNormal;

        [SerializeField]
        private ScrollViewBase m_ScrollLimit;

        [SerializeField]
        private ScrollViewBase m_ScrollDay;

        [SerializeField]
        private ScrollViewBase m_ScrollDrop;

        [SerializeField]
        private GameObject m_MissionListInfo;

        [SerializeField]
        private GameObject m_MissionLimitInfo;

        [SerializeField]
        private Badge m_BadgePrefab;

        private Badge[] m_Badges; // 各タブにバッジ参照

        /// <summary>
        /// Scroll view objects in tab order; ChangeCategory shows only the selected one.
        /// </summary>
        private GameObject[] m_ListObject;

        /// <summary>
        /// Stays None until Setup selects Day; PlayAllComplete and the Main update use it as a list
        /// index.
        /// </summary>
        private eMissionCategory m_CurrentCategory = eMissionCategory.None;

        /// <summary>
        /// Created in Setup and set to null in PlayOut after each list has been released.
        /// </summary>
        private MissionScroll[] m_MissionList;
        /// <summary>
        /// Accumulates frame time in Main so that the time-limit info is refreshed about once per
        /// second.
        /// </summary>
        private float m_TimeChk = 0f;

        public event Action OnEnd;

        public void Setup()
        {
            //状態遷移の設定
            m_StateController.Setup((int)(eUIState.Num), (int)eUIState.Hide);
            m_StateController.AddTransit((int)eUIState.Hide, (int)eUIState.In, true);
            m_StateController.AddTransit((int)eUIState.In, (int)eUIState.Main, true);
            m_StateController.AddTransit((int)eUIState.Main, (int)eUIState.Out, true);
            m_StateController.AddTransit((int)eUIState.Out, (int)eUIState.End, true);

            //タブ
            string[] tabSNSTextArray = new string[4];
            tabSNSTextArray[0] = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.MissionTabNormal);
            tabSNSTextArray[1] = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.MissionTabLimit);
            tabSNSTextArray[2] = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.MissionTabDay);
            tabSNSTextArray[3] = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.MissionTabDrop);
            m_TabWindow.Setup(tabSNSTextArray, -1);

            m_ListObject = new GameObject[4];
            m_ListObject[0] = m_ScrollNormal.gameObject;
            m_ListObject[1] = m_ScrollLimit.gameObject;
            m_ListObject[2] = m_ScrollDay.gameObject;
            m_ListObject[3] = m_ScrollDrop.gameObject;

            //スクロールビュー
            m_ScrollNormal.Setup();
            m_ScrollLimit.Setup();
            m_ScrollDay.Setup();
            m_ScrollDrop.Setup();

            m_MissionList = new MissionScroll[4];

            // Badges are created only on the first Setup, so a later Setup reuses them instead of
            // adding more under the tab buttons.
            if (m_Badges == null)
            {
                m_Badges = new Badge[m_MissionList.Length]; // ミッション画面の４つのタブ
                // The loop runs over the tab button count while the array holds four, so the tab
                // group must have at most four buttons.
                for (int idx = 0; idx < m_TabWindow.GetButtonNum(); ++idx)
                {
                    RectTransform rt = m_TabWindow.GetButton(idx).Button.GetComponent<RectTransform>();

                    // タブにバッジを追加
                    m_Badges[idx] = GameObject.Instantiate<Badge>(m_BadgePrefab, rt);
                    RectTransform badgeRt = m_Badges[idx].GetComponent<RectTransform>();
                    badgeRt.anchoredPosition = new Vector2(BADGE_POS_X, BADGE_POS_Y);

                }
            }

            // Slot order fixes the category each tab shows: slot 0 Day, 1 Week, 2 Unlock and 3
            // Event, each with its matching badge.
            m_MissionList[0] = new MissionScroll();
            m_MissionList[0].SetupBoard(
                m_ScrollNormal,
                eMissionCategory.Day,
                m_MissionListInfo,
                m_MissionLimitInfo,
                m_Badges[0]);

            m_MissionList[1] = new MissionScroll();
            m_MissionList[1].SetupBoard(
                m_ScrollLimit,
                eMissionCategory.Week,
                m_MissionListInfo,
                m_MissionLimitInfo,
                m_Badges[1]);

            m_MissionList[2] = new MissionScroll();
            m_MissionList[2].SetupBoard(
                m_ScrollDay,
                eMissionCategory.Unlock,
                m_MissionListInfo,
                m_MissionLimitInfo,
                m_Badges[2]);

            m_MissionList[3] = new MissionScroll();
            m_MissionList[3].SetupBoard(m_ScrollDrop,
                eMissionCategory.Event,
                m_MissionListInfo,
                m_MissionLimitInfo,
                m_Badges[3]);

            // Registered with argument 0, the same value that PlayOut passes to
            // ReleaseRefreshCallback.
            MissionManager.EntryRefreshCallback(CallbackRefresh, 0);

            // Opens on Day, which leaves its scroll view as the only active one and fills it.
            ChangeCategory(eMissionCategory.Day);
        }

        public override void PlayIn()
        {
            // The animations, window and voice start only when ChangeState returns true.
            if (m_StateController.ChangeState((int)eUIState.In))
            {
                for (int i = 0; i < m_AnimList.Length; ++i)
                {
                    m_AnimList[i].PlayIn();
                }
                m_MainWindow.Open();

                UIUtility.PlayVoiceScheduleChara(eSoundVoiceListDB.voice_012);
            }
        }

        public override void PlayOut()
        {
            if (m_StateController.ChangeState((int)eUIState.Out))
            {
                for (int i = 0; i < m_AnimList.Length; ++i)
                {
                    m_AnimList[i].PlayOut();
                }
                m_MainWindow.Close();
                // Each list is released before the array is dropped, and the refresh callback is
                // removed so that it is not called on the released lists.
                for (int i = 0; i < 4; ++i)
                {
                    m_MissionList[i].ReleaseUp();
                    m_MissionList[i] = null;
                }
				MissionManager.ReleaseRefreshCallback (0);
                m_MissionList = null;
            }
        }

        public void PlayAllComplete()
		{
			int i;
			// The int results of CheckAllComplete are summed, and only a positive total refreshes
			// the visible list and plays the voice.
			int nComplete = 0;
            for(i=0;i< 4;i++)
			{
				nComplete += m_MissionList[i].CheckAllComplete();
			}
			if (nComplete > 0)
			{
				int nCategoryNo = (int)m_CurrentCategory;
				// Only the currently visible category is rebuilt here.
				m_MissionList[nCategoryNo].RefreshList();
                m_MissionList[nCategoryNo].SetUMissionListInfo();

                UIUtility.PlayVoiceScheduleChara(eSoundVoiceListDB.voice_013);
			}
        }

        private void Update()
        {
            switch ((eUIState)m_StateController.NowState)
            {
                case eUIState.Hide:
                    {

                    }
                    break;
                case eUIState.In:
                    {
                        // The state moves to Main only after every animator reports IsEnd and the
                        // main window has finished opening; an empty m_AnimList counts as
                        // finished.
                        bool bAnimEnd = true;
                        for (int i = 0; i < m_AnimList.Length; ++i)
                        {
                            if (!m_AnimList[i].IsEnd)
                            {
                                bAnimEnd = false;
                                break;
                            }
                        }

                        if (bAnimEnd)
                        {
                            if (m_MainWindow.IsDonePlayIn)
                            {
                                m_StateController.ChangeState((int)eUIState.Main);
                            }
                        }
                    }
                    break;
                case eUIState.Out:
                    {
                        bool bAnimEnd = true;
                        for (int i = 0; i < m_AnimList.Length; ++i)
                        {
                            if (!m_AnimList[i].IsEnd)
                            {
                                bAnimEnd = false;
                                break;
                            }
                        }

                        if (bAnimEnd)
                        {
                            // OnEnd fires in the same frame as the change to End.
                            if (m_MainWindow.IsDonePlayOut)
                            {
                                m_StateController.ChangeState((int)eUIState.End);
                                Action_Ext.Call(OnEnd);
                            }
                        }
                    }
                    break;
                case eUIState.Main:
                    {

                        // Subtracting one second keeps the overshoot, e.g. frames of 0.4 s reach
                        // 1.2 s, trigger a refresh and carry 0.2 s forward.
                        m_TimeChk += Time.deltaTime;
                        if (m_TimeChk >= 1.0f)
                        {
                            m_MissionList[(int)m_CurrentCategory].SetUMissionLimitInfo();
                            m_TimeChk-= 1.0f;
                        }
                        
                    }
                    break;

                case eUIState.End:
                    {

                    }
                    break;
            }
        }

        public override bool IsMenuEnd()
        {
            return m_StateController.NowState == (int)eUIState.End;
        }

        public void OpenMainWindow()
        {
            // The window opens only if ChangeState returns true.
            if (m_StateController.ChangeState(((int)eUIState.Main)))
            {
                m_MainWindow.Open();
            }
        }

        public void CloseMainWindow()
        {
            m_MainWindow.Close();
        }

        //タブのidxからタブごとの動作を記述
        public void ChangeTab()
        {
            // The tab index is cast straight to a category, so the tab order must match the
            // category values.
            if ((int)m_CurrentCategory != m_TabWindow.SelectIdx)
            {
                ChangeCategory((eMissionCategory)m_TabWindow.SelectIdx);
            }
        }

        public void OnClickCategoryButtonCallBack(int category)
        {
            if ((int)m_CurrentCategory == category)
            {
                return;
            }
            ChangeCategory((eMissionCategory)category);
        }


        private void ChangeCategory(eMissionCategory category)
        {
            m_CurrentCategory = category;
            // Every list object is switched so that only the selected one is active; the loop
            // covers category values from Day up to but not including 4.
            for(eMissionCategory sidx = eMissionCategory.Day;(int)sidx<4;sidx++)
            {
                //リストのゲームオブジェクト状態
                m_ListObject[(int)(sidx)].SetActive( (sidx == category));
            }
			int nCategoryNo = (int)category;
			// Refreshes the list, the progress info and the time-limit info for the newly selected
			// category.
			m_MissionList[nCategoryNo].RefreshList ();
            m_MissionList[nCategoryNo].SetUMissionListInfo();
            m_MissionList[nCategoryNo].SetUMissionLimitInfo();
        }

        public void CallbackRefresh()
        {
            // Every list is refreshed, with true passed only for the visible category.
            for (eMissionCategory sidx = eMissionCategory.Day; (int)sidx < 4; sidx++)
            {
                //引数：無条件にリフローさせるか
                m_MissionList[(int)(sidx)].ListRefresh(m_CurrentCategory== sidx);
            }
        }
    }
}
