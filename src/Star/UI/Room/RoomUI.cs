/*
 * Runs the room screen's UI as a state machine over eUIState, held in m_StateController. Setup
 * wires the child windows and picks either the player's-room layout or the friend's-room layout.
 * PlayIn enters In, and Update moves to Main once every m_AnimList animation ends. Main tries one
 * queued greeting per frame, while the info, confirm, buy, select, schedule, object-select and
 * hide modes each need a successful state change first. Most button callbacks only raise events
 * for the owner to handle. Tutorial prompts are chosen in RefreshTutorialStep and drawn in the
 * following LateUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System;
using Star.UI.Schedule;

namespace Star.UI.Room
{
    /// <summary>
    /// 自室UI
    /// </summary>
    public class RoomUI : MenuUIBase
    {
        /// <summary>
        /// Holds the current eUIState as an int. Each Open method acts only when ChangeState
        /// succeeds, and Setup registers exit handlers so that leaving Main or Select closes that
        /// window.
        /// </summary>
        [SerializeField]
        private UIStateController m_StateController = null;

        /// <summary>
        /// Both In and Out wait until every entry reports IsEnd before they move on.
        /// </summary>
        [SerializeField]
        private AnimUIPlayer[] m_AnimList = null;
        [SerializeField]
        private Text m_ClockTextObj = null;

        [SerializeField]
        private RoomMainWindow m_MainWindow = null;

        [SerializeField]
        private RoomGreet m_Greet = null;

        [SerializeField]
        private RoomObjSelectWindow m_SelectWindow = null;

        [SerializeField]
        private RoomObjInfoWindow m_ObjInfoWindow = null;
        [SerializeField]
        private RoomObjConfirmWindow m_ObjConfirmWindow = null;
        [SerializeField]
        private RoomObjBuyWindow m_ObjBuyWindow = null;

        [SerializeField]
        private UIGroup m_ObjSelectGroup = null;

        [SerializeField]
        private ScheduleWindow m_ScheduleWindow = null;


        [SerializeField]
        private UIGroup m_UIHideGroup = null;

        [SerializeField]
        private RoomFriendInfo m_FriendInfo = null;

        [SerializeField]
        private CustomButton m_HideButton = null;
        [SerializeField]
        private CustomButton m_RoomChangeButton = null;
        [SerializeField]
        private RoomFriendListWindow m_FriendListWindow = null;
        [SerializeField]
        private GameObject m_ReturnButton = null;

        [SerializeField]
        private GameObject m_SlideMenu = null;

        /// <summary>
        /// SetEnableObjInput sets this object's InvisibleGraphic raycastTarget to the inverse of
        /// its flag.
        /// </summary>
        [SerializeField]
        private GameObject m_Invisible = null;

        /// <summary>
        /// Set through SetEnableGreet. While it is false, OpenGreet returns early and requests stay
        /// queued until Update ages them out.
        /// </summary>
        private bool m_IsEnableOpenGreet = false;

        [SerializeField]
        private SpecialTweet m_SpecialTweet = null;

        private RoomMain m_Owner = null;

        /// <summary>
        /// Counts the seconds spent in UIHide. Taps only end hide mode once it passes 0.1, and
        /// EndUIHide resets it to zero.
        /// </summary>
        private float m_UIHideCount = 0.0f;

        private RoomShopListUI m_ShopUI = null;

        /// <summary>
        /// Set by Setup from playerID. It is passed inverted to the select window as friend mode.
        /// </summary>
        private bool m_IsPlayerRoom = true;

        [SerializeField]
        private CustomButton m_SlideButton = null;
        [SerializeField]
        private CustomButton m_ShopButton = null;

        #region Event
        /// <summary>
        /// The events here are raised only through Action_Ext.Call in the matching callbacks below.
        /// RoomUI forwards the click and leaves the work to subscribers.
        /// </summary>
        public event Action OnClickMoveButton;
        public event Action OnClickInfoButton;
        public event Action OnClickPutAwayButton;
        public event Action OnClickPlacementButton;

        public event Action OnClickBuyButton;
        public event Action OnClickFlipButton;

        public event Action OnClickPlaceCancelButton;

        public event Action OnCloseGreet;

        public event Action OnCancelSelectBed;

        public event Action OnOpenObjList;

        public event Action OnClickScheduleButton;

        /// <summary>
        /// Carries m_ScheduleWindow.LiveCharaMngIDs at the moment the schedule window reports a
        /// change.
        /// </summary>
        public event Action<long[]> OnDecideLiveCharas;

        public event Action OnClosedScheduleWindow;

        public event Action OnClickBackButton_Selecting;

        public event Action OnClickStoreAllButton;

        public event Action OnClickRoomChangeButton;

        public event Action OnClickFriendRoomButton;

        public event Action OnClickTownButton;

        /// <summary>
        /// Holds the global back-button callback. StartUIHide captures it before closing the global
        /// UI, and EndUIHide restores it.
        /// </summary>
        public event Action<bool> m_SavedBackButtonCallBack;
        #endregion

        /// <summary>
        /// The true argument also collects inactive children, so buttons hidden at the time change
        /// too.
        /// </summary>
        public void SetInteractableAllButton(bool flg)
        {
            CustomButton[] buttons = GetComponentsInChildren<CustomButton>(true);

            for (int i = 0; i < buttons.Length; ++i)
            {
                buttons[i].Interactable = flg;
            }
        }


        // チュートリアルステップ
        public enum eRoomTutorialStep
        {
            None,          // なし
            OpenSlide,     // スライドメニューを開いてください。
            OpenShop,      // お店を開いてください。
        };
        
        /// <summary>
        /// Set when RefreshTutorialStep picks a step. The next LateUpdate enables the target and
        /// arrow, then clears it, so the prompt is applied once per refresh.
        /// </summary>
        private bool mIsDirtyTutorialUI = false;
        
        // チュートリアルステップ
        private eRoomTutorialStep mTutorialStep = eRoomTutorialStep.None;
        
        //　各プロンプトの開け閉めをする
        public void RefreshTutorialStep()
        {
            TutorialMessage msg = SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage;
        
            msg.SetEnableArrow(false);
            msg.SetEnableMessage(false);

            switch (mTutorialStep)
            {
                default: break;
                case RoomUI.eRoomTutorialStep.OpenSlide:
                {
                    msg.SetEnableDark(false, 1.0f);
                    m_SlideButton.GetComponent<TutorialTarget>().SetEnable(false);
                    break;
                }
                case RoomUI.eRoomTutorialStep.OpenShop:
                {
                    msg.SetEnableDark(false, 1.0f);
                    m_ShopButton.GetComponent<TutorialTarget>().SetEnable(false);
                    break;
                }
            }
            
            // ショップを開いていないときのみ矢印をだす
            if (!m_ShopUI.IsOpen() && m_StateController.NowState != (int)eUIState.Window)
            {
                // ショップが有効になっていない、かつ、スライドメニューがとじてるタイミングでスライドメニュー表示のチュートリアルをだす
                if(!m_SlideMenu.GetComponent<SlideMenu>().IsOpen)
                {
                    SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetEnableDark(true, 1.0f);

                    mIsDirtyTutorialUI = true;
                    mTutorialStep = eRoomTutorialStep.OpenSlide;
                }
                // ショップが有効になっていない、かつ、スライドメニューが展開しているタイミングでお店を開くチュートリアルをだす
                else
                {
                    SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetEnableDark(true, 1.0f);

                    mIsDirtyTutorialUI = true;
                    mTutorialStep = eRoomTutorialStep.OpenShop;
                }
            }
            // ショップを開いているときは非表示。
            else
            {
                mTutorialStep = eRoomTutorialStep.None;
            }
        }

        /// <summary>
        /// Re-evaluating after the toggle moves the prompt between the slide button and the shop
        /// button, but only during the room tutorial.
        /// </summary>
        public void ToggleSlideMenu()
        {
            m_SlideMenu.GetComponent<SlideMenu>().ToggleSlideMenu();
            if (SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsRoomTutorial())
            {
                RefreshTutorialStep();
            }
        }
        
        
        /// <summary>
        /// セットアップ
        /// </summary>
        public void Setup(RoomMain owner, RoomShopListUI shopUI, long playerID)
        {
            m_Owner = owner;

            m_ShopUI = shopUI;

            m_ScheduleWindow.Setup();
            m_ScheduleWindow.OnChangeChara += OnDecideLiveMember;
            m_ScheduleWindow.OnClose += this.OnCloseScheduleCallBack;

            // The controller gets eUIState.Num states and starts in Hide.
            m_StateController.Setup((int)eUIState.Num, (int)eUIState.Hide, true);

            m_StateController.AddOnExit((int)eUIState.Main, CloseMainWindow);
            m_StateController.AddOnExit((int)eUIState.Select, CloseSelectWindow);

            // Room change stays visible in the player's room but is only clickable when the user
            // owns a sub room.
            m_RoomChangeButton.Interactable = UserRoomUtil.IsHaveSubRoom(GameSystem.Inst.UserDataMng.UserData.ID);

            m_FriendListWindow.OnRoomChange += OnRoomChangeCallBack;

            m_Invisible.SetActive(true);

            m_Greet.OnEnd += OnCloseGreetCallBack;

            if (playerID != -1)
            {
                m_RoomChangeButton.gameObject.SetActive(false);

                m_ReturnButton.gameObject.SetActive(true);
                m_SlideMenu.SetActive(false);

                m_IsPlayerRoom = false;

                m_FriendInfo.gameObject.SetActive(true);
                m_FriendInfo.Apply(playerID);
            }
            else
            {
                m_IsPlayerRoom = true;

                m_RoomChangeButton.gameObject.SetActive(true);
                m_ReturnButton.gameObject.SetActive(false);

                m_SlideMenu.SetActive(true);

                m_FriendInfo.gameObject.SetActive(false);
            }
            // Friend mode is true exactly when playerID was not -1.
            m_SelectWindow.SetFriendmode(m_IsPlayerRoom == false);
        }

        //--------------------------------------------------------
        /// <summary>
        /// 開く
        /// </summary>
        public override void PlayIn()
        {
            // The animations and the owner's tutorial refresh run only if the transition to In is
            // accepted. Update then opens the main window after every animation ends.
            if (m_StateController.ChangeState((int)eUIState.In))
            {
                for (int i = 0; i < m_AnimList.Length; i++)
                {
                    m_AnimList[i].PlayIn();
                }

                m_Owner.RefreshTutorialStep();
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public override void PlayOut()
        {
            // Closes the main and select windows directly. Update switches to End once every
            // animation and the main window's play-out are done.
            if (m_StateController.ChangeState((int)eUIState.Out))
            {
                for (int i = 0; i < m_AnimList.Length; i++)
                {
                    m_AnimList[i].PlayOut();
                }

                m_MainWindow.Close();
                m_SelectWindow.Close();
            }
        }

        /// <summary>
        /// Applies the step chosen by RefreshTutorialStep on the frame after the choice. It lights
        /// the target button and aims a LeftBottom arrow at its current position.
        /// </summary>
        private void LateUpdate()
        {
			// チュートリアル中。アイコン点灯
            if (mIsDirtyTutorialUI)
            {
                switch (mTutorialStep)
                {
                    case RoomUI.eRoomTutorialStep.OpenSlide:
                    {
                        m_SlideButton.GetComponent<TutorialTarget>().SetEnable(true);
                        
                        RectTransform RT = m_SlideButton.GetComponent<RectTransform>();
                        SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetEnableArrow(true);
                        SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetArrowDirection(TutorialMessage.eArrowDirection.LeftBottom);
                        SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetArrowPosition(RT.position);
                        SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetEnableMessage(true);
                        SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetMessage(eTutorialMessageListDB.ROOM_OPENSHOP);
                        break;
                    }
                    case RoomUI.eRoomTutorialStep.OpenShop:
                    {
                        m_ShopButton.GetComponent<TutorialTarget>().SetEnable(true);
                        
                        RectTransform RT = m_ShopButton.GetComponent<RectTransform>();
                        SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetEnableArrow(true);
                        SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetArrowDirection(TutorialMessage.eArrowDirection.LeftBottom);
                        SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetArrowPosition(RT.position);
                        SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetEnableMessage(true);
                        SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetMessage(eTutorialMessageListDB.ROOM_OPENSHOP);
                        break;
                    }
                }
                
                mIsDirtyTutorialUI = false;
            }
		    
			// チュートリアル中は矢印の位置を更新する
            if (SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsRoomTutorial() && mTutorialStep == eRoomTutorialStep.OpenShop)
            {
                RectTransform RT = m_ShopButton.GetComponent<RectTransform>();
                SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetEnableArrow(true);
                SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetArrowDirection(TutorialMessage.eArrowDirection.LeftBottom);
                SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage.SetArrowPosition(RT.position);
            }
        }

        /// <summary>
        /// Ages the greeting queue before handling the current state.
        /// </summary>
        private void Update()
        {
            //古いゆいさつは消す
            for (int i = 0; i < m_GreetStack.Count; ++i)
            {
                // Each request gains the frame time. Once its total passes GreetRequest.LIFE (600
                // seconds), it is dropped without ever being shown.
                m_GreetStack[i].m_StockTime += Time.deltaTime;
                if(m_GreetStack[i].m_StockTime > GreetRequest.LIFE)
                {
                    m_GreetStack.RemoveAt(i);
                    // Stepping back keeps the element that shifted into slot i from being skipped.
                    --i;
                }
            }

            //---------------------------
            switch ((eUIState)m_StateController.NowState)
            {
                case eUIState.Hide:
                    {
                    }break;
                case eUIState.In:
                {
                    bool isAllAnimationEnd = true;
                    for (int animIdx = 0; animIdx < m_AnimList.Length; ++animIdx)
                    {
                        if (m_AnimList[animIdx].IsEnd == false)
                        {
                            isAllAnimationEnd = false;
                            break;
                        }
                    }
                    if (isAllAnimationEnd == true)
                    {
                        OpenMainWindow();
                    }
                }break;
                // OpenGreet is tried every frame while in Main, so a queued greeting shows as soon
                // as its guards allow.
                case eUIState.Main: OpenGreet(); break;
                case eUIState.Select:
                {
                    // Passes the select window's buy-cancel and edit-cancel buttons to the Android
                    // back-key handling each frame while selecting.
                    UIUtility.UpdateAndroidBackKey(m_SelectWindow.GetBuyCancelButton(), null);
                    UIUtility.UpdateAndroidBackKey(m_SelectWindow.GetEditCancelButton(), null);
                }break;
                case eUIState.Out:
                {
                    bool isAllAnimationEnd = true;
                    for (int animIdx = 0; animIdx < m_AnimList.Length; ++animIdx)
                    {
                        if (m_AnimList[animIdx].IsEnd == false)
                        {
                            isAllAnimationEnd = false;
                            break;
                        }
                    }
                    if (isAllAnimationEnd == true && m_MainWindow.IsDonePlayOut == true)
                    {
                        m_StateController.ChangeState((int)eUIState.End);
                    }
                }
                    break;

                case eUIState.UIHide:
                {
                    bool isEndUIHide = false;
                    m_UIHideCount += Time.deltaTime;
                    // Taps and back-key presses during the first 0.1 seconds of UIHide are
                    // ignored. Any later one ends hide mode.
                    if (m_UIHideCount > 0.1f)
                    {
                        Vector2 touchPos;
                        if (InputTouch.Inst.DetectTriggerOfSingleTouch(out touchPos) || UIUtility.GetInputAndroidBackKey(null))
                        {
                            isEndUIHide = true;
                        }
                    }

                    if (isEndUIHide)
                    {
                        EndUIHide();
                    }
                }
                    break;
            }
        }

        /// <summary>
        /// True only after PlayOut's animations and the main window's play-out have finished and
        /// Update has switched to End.
        /// </summary>
        public override bool IsMenuEnd()
        {
            return m_StateController.NowState == (int)eUIState.End;
        }

        /// <summary>
        /// Passing true turns the invisible graphic's raycastTarget off. Passing false turns it on.
        /// </summary>
        public void SetEnableObjInput(bool flg)
        {
            m_Invisible.GetComponent<InvisibleGraphic>().raycastTarget = !flg;
        }

        [SerializeField]
        UIRaycastChecker m_RaycastCheck = null;

        public bool CheckRaycast()
        {
            return m_RaycastCheck.Check();
        }

        public void SetEnableGreet(bool flg)
        {
            m_IsEnableOpenGreet = flg;
        }
        
        /// <summary>
        /// Entry point back to the idle state. The window opens, and object input is re-enabled,
        /// only when ChangeState to Main succeeds. Leaving Select this way runs its exit handler,
        /// which closes the select window.
        /// </summary>
        public void OpenMainWindow()
        {
            if(m_StateController.ChangeState((int)eUIState.Main))
            {
                SetEnableObjInput(true);
                m_MainWindow.Open();
            }
        }

        public void CloseMainWindow()
        {
            m_MainWindow.Close();
        }

        public UIGroup GetObjInfoWindow()
        {
            return m_ObjInfoWindow;
        }

        public void OpenObjInfoWindow(eRoomObjectCategory category, int roomObjID)
        {
            // Nothing opens if the controller refuses the switch to Window.
            if (m_StateController.ChangeState((int)eUIState.Window))
            {
                m_ObjInfoWindow.Open(category, roomObjID);
            }
        }

        public UIGroup GetObjConfirmWindow()
        {
            return m_ObjConfirmWindow;
        }

        /// <summary>
        /// The affordability flag is true unless IsShortOfGold reports the shop item's cost as
        /// unaffordable. For example, if IsShortOfGold(cost) returns true, the window opens with
        /// false.
        /// </summary>
        public void OpenObjConfirmWindow(eRoomObjectCategory category, int roomObjID, RoomObjConfirmWindow.eMode mode, UnityEngine.Events.UnityAction OnClose)
        {
            if (m_StateController.ChangeState((int)eUIState.Window))
            {
                m_ObjConfirmWindow.Open(category, roomObjID, mode, (GameSystem.Inst.UserDataMng.UserData.IsShortOfGold(m_Owner.GetShopObjList().GetItem(category, roomObjID).cost) == false)
                    , OnClose);
            }
        }

        public void OpenObjConfirmWindow2(eRoomObjectCategory category, int roomObjID, RoomObjConfirmWindow.eMode mode, UnityEngine.Events.UnityAction OnClose)
        {
            if (m_StateController.ChangeState((int)eUIState.Window))
            {
                // This variant always passes false for the affordability flag instead of checking
                // the item's cost against gold.
                m_ObjConfirmWindow.Open(category, roomObjID, mode, false
                    , OnClose);
            }
        }

        public RoomObjBuyWindow GetObjBuyWindow()
        {
            return m_ObjBuyWindow;
        }

        public void OpenObjBuyWindow(RoomObjShopList shopList, eRoomObjectCategory category, int roomObjID, UnityEngine.Events.UnityAction OnClose)
        {
            if (m_StateController.ChangeState((int)eUIState.Window))
            {
                m_ObjBuyWindow.Open(shopList.GetItem(category, roomObjID), RoomObjBuyWindow.eMode.Buy, OnClose);
            }
        }

        public RoomObjSelectWindow GetRoomObjSelectWindow()
        {
            return m_SelectWindow;
        }

        /// <summary>
        /// Accepts being in Select already, so the select window can switch content without a state
        /// transition.
        /// </summary>
        public void OpenSelectWindowInfo(eRoomObjectCategory category, int objID)
        {
            if (m_StateController.NowState == (int)eUIState.Select
                || m_StateController.ChangeState((int)eUIState.Select))
            {
                m_SelectWindow.OpenInfo(category, objID);
            }
        }

        public void OpenSelectWindowEdit(eRoomObjectCategory category, int objID)
        {
            if (m_StateController.NowState == (int)eUIState.Select
                    || m_StateController.ChangeState((int)eUIState.Select))
            {
                bool isPossiblePlace = true;
                // Wall decorations open with isPossiblePlace false; every other category passes
                // true.
                if(category == eRoomObjectCategory.WallDecoration)
                {
                    isPossiblePlace = false;
                }
                m_SelectWindow.OpenEdit(category, objID, isPossiblePlace);
            }
        }

        public void OpenSelectWindowBuy(eRoomObjectCategory category, int objID)
        {
            if (m_StateController.NowState == (int)eUIState.Select
                    || m_StateController.ChangeState((int)eUIState.Select))
            {
                bool isPossiblePlace = true;
                if(category == eRoomObjectCategory.WallDecoration)
                {
                    isPossiblePlace = false;
                }
                m_SelectWindow.OpenBuy(category, objID, isPossiblePlace);
            }
        }

        public void OpenSelectWindowMission()
        {
            if (m_StateController.NowState == (int)eUIState.Select
                    || m_StateController.ChangeState((int)eUIState.Select))
            {
                m_SelectWindow.OpenMission();
            }
        }


        public void CloseSelectWindow()
        {
            m_SelectWindow.Close();
        }

        /// <summary>
        /// A queued greeting: one category, the character IDs to greet with, and the seconds spent
        /// waiting. LIFE is the wait limit in seconds.
        /// </summary>
        class GreetRequest
        {
            public RoomGreet.eCategory m_Category;
            public List<long> m_CharaMngIDs = new List<long>();
            public float m_StockTime;
            public const float LIFE = 600.0f;

            public GreetRequest(long charaMngID, RoomGreet.eCategory category)
            {
                m_CharaMngIDs.Add(charaMngID);
                m_Category = category;
            }
        }
        // ゆいさつスタック
        List<GreetRequest> m_GreetStack = new List<GreetRequest>();

        /// <summary>
        /// If a request with the same category exists, the character joins it. Otherwise a new
        /// request goes before the first entry with a larger category, or at the end. For example,
        /// with categories [1, 3] queued, a request for 2 is inserted at index 1, giving [1, 2, 3].
        /// </summary>
        public void RequestGreet(long charaMngID, RoomGreet.eCategory category)
        {
            if(m_GreetStack == null)
            {
                m_GreetStack.Add(new GreetRequest(charaMngID, category));
                return;
            }

            bool isFill = false;
            for (int i = 0; i < m_GreetStack.Count; ++i)
            {
                if(m_GreetStack[i].m_Category == category)
                {
                    bool isIn = false;
                    // Scans the characters currently in the room. A match inserts the ID at that
                    // character's index in the room list, and the scan stops once the index
                    // exceeds the request's ID count. With no match, the ID is appended.
                    long[] managedIDs = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserFieldChara.GetRoomInCharaManageID();
                    for (int charaIdx = 0; charaIdx < managedIDs.Length; ++charaIdx)
                    {
                        if (charaIdx > m_GreetStack[i].m_CharaMngIDs.Count) break;
                        if (managedIDs[charaIdx] == charaMngID)
                        {
                            m_GreetStack[i].m_CharaMngIDs.Insert(charaIdx, charaMngID);
                            isIn = true;
                        }
                    }
                    if(isIn == false)
                    {
                        m_GreetStack[i].m_CharaMngIDs.Add(charaMngID);
                    }
                    isFill = true;
                    break;
                }
            }

            if(isFill == false)
            {
                bool isIn = false;
                for (int i = 0; i < m_GreetStack.Count; ++i)
                {
                    if(m_GreetStack[i].m_Category > category)
                    {
                        m_GreetStack.Insert(i, new GreetRequest(charaMngID, category));
                        isIn = true;
                        break;
                    }
                }
                if(isIn == false)
                {
                    m_GreetStack.Add(new GreetRequest(charaMngID, category));
                }
            }
        }

        /// <summary>
        /// Does nothing unless the state is Main, greetings are enabled, m_Greet can open and is
        /// not already open, and the queue is non-empty. Morning plays only the first character's
        /// voice unless LocalSaveData.TownSkipGreet is set. Other categories except Night open
        /// m_Greet with every queued ID.
        /// </summary>
        public void OpenGreet()
        {
            if (m_StateController.NowState != (int)eUIState.Main) return;
            if (!m_IsEnableOpenGreet) return;
            if (m_Greet.IsEnableOpen() == false) return;
            if (m_Greet.IsOpen()) return;

            if (m_GreetStack == null) return;
            if (m_GreetStack.Count <= 0) return;

            if(m_GreetStack[0].m_Category == RoomGreet.eCategory.Night)
            {
                //おやすみボイスは直前にみーてぃんぐの時に流すことにしているため。
            }
            else if(m_GreetStack[0].m_Category == RoomGreet.eCategory.Morning)
            {
                if (!LocalSaveData.Inst.TownSkipGreet)//部屋の状態からタウンに戻ったときにゆいさつを繰り返さないようにするための保険
                {
                    m_SpecialTweet.PlayVoiceOnly(m_GreetStack[0].m_CharaMngIDs[0], eSoundVoiceListDB.voice_002);
                }
            }
            else
            {
                m_Greet.Open(m_GreetStack[0].m_CharaMngIDs, m_GreetStack[0].m_Category);
            }


            // The front request is removed even when nothing was played, as for Night or a skipped
            // Morning.
            m_GreetStack.RemoveAt(0);
        }

        public void OnCloseGreetCallBack()
        {
            Action_Ext.Call(OnCloseGreet);

            // Chains the next queued greeting right after the previous one closes.
            OpenGreet();
        }

        public void SetEnablePlacementButton(bool flg)
        {
            m_SelectWindow.SetPlaceButtonEnable(flg);
        }

        public ADVButton GetADVButton()
        {
            return null;
        }

        public void OnClickMoveButtonCallBack()
        {
            Action_Ext.Call(OnClickMoveButton);
        }

        public void OnClickInfoButtonCallBack()
        {
            Action_Ext.Call(OnClickInfoButton);
        }

        
        public void OnClickPutAwayButtonCallBack()
        {
            Action_Ext.Call(OnClickPutAwayButton);
        }

        public void OnClickPlaceButtonCallBack()
        {
            Action_Ext.Call(OnClickPlacementButton);
        }

        public void OnClickBuyButtonCallBack()
        {
            Action_Ext.Call(OnClickBuyButton);
        }
        
        public void OnClickFlipButtonCallBack()
        {
            Action_Ext.Call(OnClickFlipButton);
        }

        public void OnClickPlaceCancelButtonCallBack()
        {
            Action_Ext.Call(OnClickPlaceCancelButton);
        }

        public void OnClickHaveButtonCallBack()
        {
            // Switching to Main first runs the exit handler of the previous state, such as closing
            // the select window, before the owned-items list opens.
            OpenMainWindow();

            Action_Ext.Call(OnOpenObjList);

            m_ShopUI.SetMode(RoomObjListWindow.eMode.Have);
            m_ShopUI.PlayIn();
        }

        public void OnClickShopButtonCallBack()
        {
            OpenMainWindow();

            Action_Ext.Call(OnOpenObjList);

            m_ShopUI.SetMode(RoomObjListWindow.eMode.Shop);
            m_ShopUI.PlayIn();
            
            // Re-evaluates the tutorial after the shop list has been asked to open, so the
            // shop-open check in RefreshTutorialStep sees the new state.
            RefreshTutorialStep();
        }

        public void OnClickStoreAllButtonCallBack()
        {
            Action_Ext.Call(OnClickStoreAllButton);
        }

        public void OpenObjSelectGroup()
        {
            if (m_StateController.ChangeState((int)eUIState.ObjSelect))
            {
                m_ObjSelectGroup.Open();
            }
        }
        public void CloseObjSelectGroup()
        {
            m_ObjSelectGroup.Close();
        }
        public void OnClickCancelObjSelect()
        {
            // Closes the group without changing state, then lets subscribers handle the cancelled
            // selection.
            m_ObjSelectGroup.Close();

            Action_Ext.Call(OnCancelSelectBed);
        }

        public void OnClickScheduleButtonCallBack()
        {
            Action_Ext.Call(OnClickScheduleButton);
        }

        public void OpenScheduleWindow(int roomIdx, long[] liveCharaMngID)
        {
            if (m_StateController.ChangeState((int)eUIState.Schedule))
            {
                m_ScheduleWindow.Open(roomIdx, liveCharaMngID);
            }
        }

        // 人を変更しました。
        public void OnDecideLiveMember()
        {
            // Forwards the schedule window's current live-character ID array to subscribers.
            Action_Ext.Call(OnDecideLiveCharas, m_ScheduleWindow.LiveCharaMngIDs);
        }

        // 変更ダイアログを消した
        public void OnCloseScheduleCallBack()
        {
            // Only a MemberIdx of -1 raises OnClosedScheduleWindow and returns to Main. Any other
            // value leaves the state at Schedule.
            if(m_ScheduleWindow.MemberIdx == -1)
            {
                Action_Ext.Call(OnClosedScheduleWindow);
                OpenMainWindow();
            }
        }

        public void StartUIHide()
        {
            if(m_StateController.ChangeState((int)eUIState.UIHide))
            {
                // The callback is saved before GlobalUI.Close so EndUIHide can restore it after
                // reopening the global UI.
                m_SavedBackButtonCallBack = SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.GetBackButtonCallBack();
                SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Close();
                m_UIHideGroup.Open();
            }
        }

        public void EndUIHide()
        {
            // Runs only from UIHide. It reopens the global UI before restoring the saved back
            // callback, closes the hide group, returns to Main and resets the timer for the next
            // hide.
            if (m_StateController.NowState == (int)eUIState.UIHide)
            {
                SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
                SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(m_SavedBackButtonCallBack);
                m_UIHideGroup.Close();
                OpenMainWindow();
                m_UIHideCount = 0.0f;
            }
        }

        public bool IsUIHide()
        {
            return m_StateController.NowState == (int)eUIState.UIHide;
        }

        public void OnClickRoomChangeButtonCallBack()
        {
            Action_Ext.Call(OnClickRoomChangeButton);
        }

        public void OnClickBackButtonCallBack_Main()
        {
            Action_Ext.Call(OnClickTownButton);
        }

        public void OnClickBackButtonCallBack_Selecting()
        {
            Action_Ext.Call(OnClickBackButton_Selecting);
        }

        public void OnClickBackButtonCallBack_StoreEdit()
        {
            // Cancels the in-progress placement, then reopens the owned-items list in Main.
            Action_Ext.Call(OnClickPlaceCancelButton);
            OnClickHaveButtonCallBack();
        }
        public void OnClickBackButtonCallBack_ShopEdit()
        {
            // Cancels the in-progress placement, then reopens the shop list in Main and refreshes
            // the tutorial.
            Action_Ext.Call(OnClickPlaceCancelButton);
            OnClickShopButtonCallBack();
        }

        public void OpenFriendListWindow()
        {
            m_FriendListWindow.Open(true);
        }

        public void OnRoomChangeCallBack()
        {
            // Closes the friend list and main window before asking subscribers to load the other
            // room.
            m_FriendListWindow.Close();
            m_MainWindow.Close();
            Action_Ext.Call(OnClickFriendRoomButton);
        }

        public void OnReturnPlayerRoomButtonCallBack()
        {
            m_FriendListWindow.Close();
            m_MainWindow.Close();
            // Resets the global RoomPlayerID to -1 before taking the same room-change path as a
            // friend-room pick.
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.RoomPlayerID = -1;

            OnRoomChangeCallBack();
        }

        public void OpenSpecial(long mngID, int tweetID)
        {
            m_SpecialTweet.Play(mngID, tweetID);
        }

        /// <summary>
        /// Cast to int for the state controller. Num is the state count given to Setup, not a real
        /// state.
        /// </summary>
        private enum eUIState
        {
            Hide,
            In,
            Out,
            End,
            Main,
            Select,
            Window,
            Greet,
            Schedule,
            ObjSelect,
            UIHide,
            Num,
        }
    }
}
