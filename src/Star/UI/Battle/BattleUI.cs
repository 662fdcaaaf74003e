/*
 * Drives the battle's in-game UI. It wires the status panels, command buttons, combo-skill
 * ("together") selection, member change, battle menu and damage or icon pop-ups to outward events
 * that the battle system subscribes to. Setup must run before the other methods, because it stores
 * the BattleSystem, main camera and tutorial and subscribes to child widgets. Two state machines
 * run side by side: the inherited m_State steps HIDE → IN → WAIT → OUT → END as Update watches the
 * intro and outro animations, while m_StateController gates the modal sub-screens around the Wait
 * state. Bust sprites are loaded per character in advance, and Destroy unloads them.
 */
namespace Star.UI.Battle
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// バトルのインゲームUI
    /// </summary>
    public class BattleUI : MenuUIBase
    {
        //=================================================================
        //STATE
        //=================================================================
        public const int STATE_HIDE = 0;
        /// <summary>
        /// STATE_IN and STATE_OUT are transient: Update moves IN to WAIT, and OUT to END, once no
        /// AnimUIPlayer in m_AnimUIPlayerArray still reports the matching animation state.
        /// </summary>
        public const int STATE_IN = 1;
        public const int STATE_WAIT = 2;
        public const int STATE_OUT = 3;
        public const int STATE_END = 4;

        /// <summary>
        /// UIステートコントローラーの状態
        /// </summary>
        private enum eUIState : int
        {
            /// <summary>
            /// Num is not a state. Setup passes it to m_StateController as the state count, so any
            /// new state must go before it.
            /// </summary>
            Wait = 0,
            MemberChange = 1,
            MasterSkill = 2,
            Together = 3,
            InterruptFriendJoinSelect = 4,
            Num = 5,
        }

        //=================================================================
        //MEMBER
        //=================================================================

        [SerializeField] private AnimUIPlayer[] m_AnimUIPlayerArray;
        /// <summary>
        /// Gates the modal sub-screens. Callers such as StartMemberChange and
        /// OnCancelTogetherCallBack fire their events only when ChangeState returns true, while
        /// menu, auto and interrupt paths use ForceChangeState to return to Wait unconditionally.
        /// </summary>
        [SerializeField] private UIStateController m_StateController;

        /// <summary>
        /// Indexed by the integer value of BattleDefine.eJoinMember, through
        /// GetPlayerStatus(eJoinMember). The same holds for m_EnemyStatusObjs.
        /// </summary>
        [SerializeField] private CharacterStatus[] m_PlayerStatusObjs;
        [SerializeField] private CharacterStatus[] m_EnemyStatusObjs;
        [SerializeField, Tooltip("プレイヤー全体")] private AnimUIPlayer m_PlayerStatusAnim;
        [SerializeField, Tooltip("エネミー全体")] private AnimUIPlayer m_EnemyStatusAnim;
        [SerializeField] private BattleTransitFade m_TransitFade;

        [SerializeField] private UIGroup m_MainUIGroup;
        [SerializeField] private BattleReward m_BattleReward;
        [SerializeField] private UIGroup m_WaveGroup;
        [SerializeField] private Text m_WaveTextObj;
        [SerializeField] private CustomButton m_AutoButton;
        [SerializeField] private CustomButton m_MenuButton;

        [SerializeField] private BattleFriendButton m_BattleFriendButton;
        [SerializeField] private BattleOrderIndicator m_OrderIndicator;

        [SerializeField] private TogetherButton m_TogetherButton;

        [SerializeField] private CommandSet m_CommandSet;
        [SerializeField] private BattleDescription m_Description;

        [SerializeField] private OwnerImage m_OwnerImage;
        [SerializeField] private ElementIcon m_OwnerElement;
        [SerializeField] private CommandButtonLevelUp m_CommandButtonLevelUpAnimation;
        [SerializeField] private StateIconOwner m_StateIconOwner;
        [SerializeField] private DamageValueDisplay m_DamageValueDisplay;
        [SerializeField] private PopUpIconDisplay m_PopUpIconDisplay;

        [SerializeField] private TargetMarker[] m_TargetMarkers;
        [SerializeField] private TurnOwnerMarker m_TurnOwnerMarker;

        [SerializeField] private MemberChange m_MemberChange;
        [SerializeField] private TogetherSelect m_TogetherSelect;
        [SerializeField] private TogetherCutIn m_TogetherCutIn;
        [SerializeField] private InterruptFriendJoinSelect m_InterruptFriendJoinSelect;
        [SerializeField] private BattleMenuWindow m_BattleMenuWindow;

        [SerializeField] private BattleMessage m_BattleMessage;
        [SerializeField] private UniqueSkillNameWindow m_UniqueSkillNameWindow;

        [SerializeField] private TotalDamageDisplay m_TotalDamageDisplay;
        [SerializeField] private TitlePlayer m_Warning;
        /// <summary>
        /// Its referenceResolution.y is the UI height used by WorldToUIPosition and
        /// UIPositionToWorld to scale between world units and canvas units.
        /// </summary>
        [SerializeField] private CanvasScaler m_UICanvasScaler;
        private RectTransform m_RectTransform;

        private BattleSystem m_System;
        /// <summary>
        /// Taken from the BattleSystem in Setup. The coordinate conversions and
        /// GetWorldRewardPosition need Setup to have run first.
        /// </summary>
        private Camera m_MainCamera;
        private BattleTutorial m_Tutorial;

        /// <summary>
        /// CharaUI系のリソース保持テーブル
        /// </summary>
        class CharaUIResource
        {
            /// <summary>
            /// Handle returned by SpriteManager.LoadAsyncBust. IsDonePrepareCharaResource polls it,
            /// SetOwnerImage reads its Obj, and Destroy unloads it.
            /// </summary>
            public SpriteHandler m_BustSpriteHandler;
            public int m_CharaID = -1;
        }
        /// <summary>
        /// Filled only by PrepareCharaResource, which appends without clearing. Repeated calls or
        /// duplicate IDs add more entries, and SetOwnerImage uses the first entry whose ID matches.
        /// </summary>
        private List<CharaUIResource> m_CharaResourceList = new List<CharaUIResource>();

        //=================================================================
        //PROPERTY
        //=================================================================
        public RectTransform RectTransform
        {
            get
            {
                return m_RectTransform;
            }
        }

        /// <summary>
        /// バトルシステムクラスの参照できるもの
        /// </summary>
        public BattleSystem BattleSystem
        {
            get
            {
                return m_System;
            }
        }

        /// <summary>
        /// チュートリアル用クラスの参照できるもの
        /// </summary>
        public BattleTutorial BattleTutorial
        {
            get
            {
                return m_Tutorial;
            }
        }

        //=================================================================
        //DELEGATE
        //=================================================================
        public event Action OnClickMenuButton;
        public event Action OnClickAutoButton;
        public event Action OnClickFriendButton;

        public event Action OnCancelBattleMenuWindow;
        public event Action OnClickRetireButton;
        public event Action OnMemberChange;
        public event Action<int> OnSelectMemberChange;
        public event Action<int, BattleDefine.eJoinMember> OnSelectMasterSkill;
        public event Action OnCancelMemberChange;

        public event Action OnClickTogetherButton;
        public event Action<BattleDefine.eJoinMember> OnDecideTogetherMember;
        public event Action<List<BattleDefine.eJoinMember>> OnDecideTogether;
        public event Action OnCancelTogether;

        /// <summary>
        /// Unlike the Action events, this one returns a value. JudgeInterruptFriendJoinSelect
        /// returns false when nothing is subscribed; with several subscribers, C# returns only the
        /// last handler's result.
        /// </summary>
        public event Func<bool> OnJudgeInterruptFriendJoinSelect;
        public event Action OnDecideInterruptFriendJoinSelect;
        public event Action OnCancelInterruptFriendJoinSelect;

        public event Action<int, bool> OnChangeCommandButton;
        public event Action<int> OnClickCommandButton;
        public event Action OnEndCommandButtonLevelUp;

        //=================================================================
        //METHOD
        //=================================================================
        public void Awake()
        {
            // Caches the RectTransform for the RectTransform property. Awake runs before Setup, so
            // the property is usable even before the battle system is attached.
            m_RectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        public void Setup(BattleSystem system, int friendcharaID, int masterOrbID)
        {
            // Wires every child widget and subscribes to its events in one pass. Calling Setup a
            // second time would subscribe the callbacks again and double every event.
            Debug.Log("BattleUI.Setup() : friendCharaID = " + friendcharaID);

            m_System = system;
            m_MainCamera = m_System.MainCamera;
            m_Tutorial = m_System.Tutorial;

            for (int i = 0; i < m_PlayerStatusObjs.Length; i++)
            {
                m_PlayerStatusObjs[i].Setup();
            }
            for (int i = 0; i < m_EnemyStatusObjs.Length; i++)
            {
                m_EnemyStatusObjs[i].Setup();
            }
            // Starts the reward counter at zero so no stale value from an earlier battle shows.
            m_BattleReward.SetRewardNum(0, 0, false);

            // Input on the main group stays off until the IN animation finishes and
            // SetState(STATE_WAIT) re-enables input.
            m_MainUIGroup.SetEnableInput(false);
            m_BattleFriendButton.Setup(friendcharaID);
            m_BattleFriendButton.OnClick += OnClickBattleFriendButtonCallBack;
            m_CommandSet.Setup(m_Tutorial);

            // Each command button's decide event goes to OnClickCommandButtonCallBack. That one
            // handler tells first taps from confirming taps and filters by UI state.
            for (int i = 0; i < m_CommandSet.GetButtonNum(); i++)
            {
                m_CommandSet.GetButton(i).OnClickDecideButton += OnClickCommandButtonCallBack;
            }
            // Hands the indicator the state icon owner before that owner's own Setup runs on the
            // next line.
            m_OrderIndicator.Setup(m_StateIconOwner);
            m_StateIconOwner.Setup();
            m_PopUpIconDisplay.Setup();
            m_DamageValueDisplay.Setup();
            m_OwnerImage.Setup();

            for (int i = 0; i < m_TargetMarkers.Length; i++)
            {
                m_TargetMarkers[i].Setup(this);
            }

            m_MemberChange.Setup(masterOrbID);

            m_TogetherSelect.Setup();
            m_TogetherSelect.OnDecideMember += OnDecideTogetherMemberCallBack;
            m_TogetherSelect.OnDecideTogether += OnDecideTogetherCallBack;
            m_TogetherSelect.OnCancelTogether += OnCancelTogetherCallBack;

            m_TogetherCutIn.Setup(this);

            m_InterruptFriendJoinSelect.Setup();

            m_BattleMenuWindow.Setup(m_System.Option);
            m_BattleMenuWindow.OnAuto += OnClickAutoButtonCallBack;
            m_BattleMenuWindow.OnCancel += OnCancelBattleMenuWindowCallBack;
            m_BattleMenuWindow.OnRetire += OnClickRetireButtonCallBack;

            m_BattleMessage.Setup();
            m_UniqueSkillNameWindow.Setup();


            // AnimUICommandButtonLvupのアニメーション終了イベントを引っ張ってくる
            // このクラス内で処理をまとめるため
            m_CommandButtonLevelUpAnimation.OnEndAnimation += OnEndCommandButtonLevelUpCallBack;

            // Creates eUIState.Num states starting at Wait. Wait is linked in both directions
            // (AddTransitEach) with MemberChange, Together and InterruptFriendJoinSelect.
            // MemberChange → MasterSkill → Wait is registered one way with AddTransit.
            m_StateController.Setup((int)eUIState.Num, (int)eUIState.Wait, false);
            m_StateController.AddTransitEach((int)eUIState.Wait, (int)eUIState.MemberChange, true);
            m_StateController.AddTransitEach((int)eUIState.Wait, (int)eUIState.Together, true);
            m_StateController.AddTransit((int)eUIState.MemberChange, (int)eUIState.MasterSkill, true);
            m_StateController.AddTransit((int)eUIState.MasterSkill, (int)eUIState.Wait, true);
            m_StateController.AddTransitEach((int)eUIState.Wait, (int)eUIState.InterruptFriendJoinSelect, true);


            // Any tutorial sequence other than None locks the menu and auto buttons.
            // StartCommandInput re-applies the menu lock every turn, because it would otherwise
            // turn the menu button back on.
            if (m_Tutorial.IsSeq(BattleTutorial.eSeq.None) == false)
            {
                m_MenuButton.Interactable = false;
                m_AutoButton.Interactable = false;
            }
        }

        /// <summary>
        /// キャラ関連のリソース読み込み準備
        /// </summary>
        public void PrepareCharaResource(List<int> charaIDs)
        {
            // Starts an asynchronous bust-sprite load for each character ID, skipping -1 entries.
            // Loading is not waited on here, so callers poll IsDonePrepareCharaResource before
            // showing owner images. For example, IDs {12, -1, 30} add two entries.
            SpriteManager sMng = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng;
            for (int i = 0; i < charaIDs.Count; i++)
            {
                if (charaIDs[i] == -1)
                {
                    continue;
                }
                CharaUIResource resourceTag = new CharaUIResource();
                {
                    resourceTag.m_CharaID = charaIDs[i];
                    resourceTag.m_BustSpriteHandler = sMng.LoadAsyncBust(charaIDs[i]);
                }
                m_CharaResourceList.Add(resourceTag);
            }
        }

        public bool IsDonePrepareCharaResource()
        {
            // Returns false as soon as one handle is not yet available. Null entries and null
            // handles are skipped, so an empty list counts as done.
            for (int i = 0; i < m_CharaResourceList.Count; i++)
            {
                if (m_CharaResourceList[i] == null)
                {
                    continue;
                }
                if (m_CharaResourceList[i].m_BustSpriteHandler == null)
                {
                    continue;
                }
                if (m_CharaResourceList[i].m_BustSpriteHandler.IsAvailable() == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 状態チェック
        /// </summary>
        private void Update()
        {
            // Polls the intro and outro animations each frame. An empty m_AnimUIPlayerArray
            // completes a transition on the next frame. HIDE, WAIT and END states take no
            // per-frame action.
            switch (m_State)
            {
                case STATE_IN:
                    {
                        bool isInEnd = true;
                        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                        {
                            // A single player still in its IN animation holds the whole UI in
                            // STATE_IN, with input disabled.
                            if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
                            {
                                isInEnd = false;
                                break;
                            }
                        }
                        if (isInEnd == true)
                        {
                            SetState(STATE_WAIT);
                        }
                    }
                    break;
                case STATE_OUT:
                    {
                        bool isOutEnd = true;
                        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                        {
                            if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
                            {
                                isOutEnd = false;
                                break;
                            }
                        }
                        if (isOutEnd == true)
                        {
                            SetState(STATE_END);
                        }
                    }
                    break;
            }
        }

        private void SetState(int state)
        {
            // The state is stored before the switch runs, so anything reading m_State during the
            // side effects below already sees the new value.
            m_State = state;

            switch (m_State)
            {
                case STATE_HIDE:
                    {
                        // HIDE deactivates only the animated children and leaves this GameObject
                        // active. IN, WAIT and OUT all force it active again.
                        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                        {
                            m_AnimUIPlayerArray[i].gameObject.SetActive(false);
                        }

                        SetEnableInput(false);
                    }
                    break;
                case STATE_IN:
                    {
                        gameObject.SetActive(true);

                        SetEnableInput(false);
                    }
                    break;
                case STATE_WAIT:
                    {
                        gameObject.SetActive(true);

                        SetEnableInput(true);
                    }
                    break;
                case STATE_OUT:
                    {
                        gameObject.SetActive(true);

                        SetEnableInput(false);
                    }
                    break;
                // END leaves visibility as the OUT animation left it and only blocks input.
                // IsMenuEnd then reports true.
                case STATE_END:
                    {
                        SetEnableInput(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// 再生開始
        /// </summary>
        public override void PlayIn()
        {
            // SetState comes first so that input is already off while the intro animations start.
            // Update then moves to STATE_WAIT when they finish.
            SetState(STATE_IN);
            PlayInTopUI();
            PlayInStatus();
            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
            {
                m_AnimUIPlayerArray[i].PlayIn();
            }
            m_MainUIGroup.Open();

            // The menu button and command input stay disabled after the intro. Only
            // StartCommandInput turns them on for the player's turn.
            m_MenuButton.Interactable = false;
            SetCommandSetEnableInput(false);
        }

        /// <summary>
        /// 再生終了
        /// </summary>
        public override void PlayOut()
        {
            // Starts the outro. Update reaches STATE_END, and so IsMenuEnd, only after every
            // AnimUIPlayer has left its OUT state.
            SetState(STATE_OUT);
            PlayOutTopUI();
            PlayOutStatus();
            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
            {
                m_AnimUIPlayerArray[i].PlayOut();
            }
        }

        /// <summary>
        /// バトルUI表示をOFF
        /// </summary>
        public void Hide()
        {
            SetState(STATE_HIDE);
        }

        /// <summary>
        /// 終了チェック
        /// </summary>
        public override bool IsMenuEnd()
        {
            // Becomes true only by way of PlayOut followed by Update, never from Hide.
            return (m_State == STATE_END);
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public override void Destroy()
        {
            // Tears down child widgets that own resources, then SoftMask components, then the bust
            // sprites loaded by PrepareCharaResource.
            base.Destroy();

            m_OrderIndicator.Destroy();
            m_OwnerImage.Destroy();
            m_BattleFriendButton.Destroy();

            //-----------------------------------------------------------------
            {
                m_MemberChange.Destroy();
                m_TogetherSelect.Destroy();
            }
            //-----------------------------------------------------------------

            //-----------------------------------------------------------------
            // SoftMaskの削除対応。当てるモデルを減らそうね
            //-----------------------------------------------------------------
            SoftMask[] softMaskAll = GetComponentsInChildren<SoftMask>( true );
            if( softMaskAll != null )
            {
                for( int i = 0; i < softMaskAll.Length; i++ )
                {
                    softMaskAll[i].Destroy();
                }
            }

            // The sprites are unloaded only while the GameSystem singleton still exists, since the
            // SpriteManager is reached through it. Null entries and null handles are skipped.
            if (null != SingletonMonoBehaviour<GameSystem>.Inst)
            {
                SpriteManager sMng = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng;
                for (int i = 0; i < m_CharaResourceList.Count; i++)
                {
                    if (m_CharaResourceList[i] == null)
                    {
                        continue;
                    }
                    if (m_CharaResourceList[i].m_BustSpriteHandler == null)
                    {
                        continue;
                    }
                    sMng.Unload(m_CharaResourceList[i].m_BustSpriteHandler);
                }
            }

        }

        /// <summary>
        /// コマンド入力を開始する
        /// </summary>
        public void StartCommandInput()
        {
            m_StateController.ForceChangeState((int)eUIState.Wait);  // AUTOなどで変更せれた場合を鑑みて、ボタンウィンドウを開く前の初期状態に戻しておく
            // PlayInTopUI already calls PlayInStatus, so the status panels receive PlayIn twice
            // here.
            PlayInTopUI();
            PlayInStatus();

            // The menu button is turned on, and the tutorial check below turns it off again, so
            // the tutorial rule wins. Owner-image input goes through SetEnableInputOwnerImage,
            // which has its own tutorial clamp.
            m_MenuButton.Interactable = true;
            SetCommandSetEnableInput(true);
            SetEnableInputOwnerImage(true);

            if (m_Tutorial.IsSeq(BattleTutorial.eSeq.None) == false)
            {
                m_MenuButton.Interactable = false;
            }
        }

        /// <summary>
        /// コマンド入力を終了する
        /// </summary>
        private void EndCommandInput()
        {
            // Shared teardown for every path that leaves command selection: decide, menu, auto,
            // retire, together, member change and interrupt. It also locks the friend button,
            // which StartCommandInput does not unlock.
            m_BattleFriendButton.SetEnableInput(false);

            m_MenuButton.Interactable = false;
            SetCommandSetEnableInput(false);
            SetEnableInputOwnerImage(false);
        }

        /// <summary>
        /// トップUIを表示
        /// </summary>
        public void PlayInTopUI()
        {
            // Re-enables input on this menu as well as opening the groups, so calling this while
            // in STATE_IN or STATE_OUT overrides the input lock that SetState applied.
            SetEnableInput(true);
            m_MainUIGroup.Open();
            m_CommandSet.PlayIn();
            m_WaveGroup.Open();

            PlayInStatus();
        }

        /// <summary>
        /// トップUIを隠す
        /// </summary>
        public void PlayOutTopUI()
        {
            // Animates the top UI away but keeps the command set active. HideTopUI is the path
            // that hides instantly and deactivates it.
            m_MainUIGroup.Close();
            m_CommandSet.PlayOut();
            m_WaveGroup.Close();
        }

        /// <summary>
        /// リワードシーン開始用
        /// </summary>
        public void PlayInReward()
        {
            // Only the wave group is shown for the reward scene. The command set and status panels
            // stay as they were.
            m_WaveGroup.Open();
        }

        /// <summary>
        /// リワードシーン終了用
        /// </summary>
        public void PlayOutReward()
        {
            m_WaveGroup.Close();
        }

        /// <summary>
        /// トップUIを消す
        /// </summary>
        public void HideTopUI()
        {
            // Hides at once instead of animating, including the order indicator's AnimUIPlayer,
            // and deactivates the command set GameObject. PlayInTopUI does not reactivate it.
            m_MainUIGroup.Hide();
            m_OrderIndicator.GetComponent<AnimUIPlayer>().Hide();
            SetCommandSetEnableRender(false);

            HideStatus();
        }

        /// <summary>
        /// フェード用インスタンスの取得
        /// </summary>
        public BattleTransitFade GetTransitFade()
        {
            return m_TransitFade;
        }


        /// <summary>
        /// 味方、敵のステータスを表示
        /// </summary>
        public void PlayInStatus()
        {
            PlayInStatusPlayer();
            PlayInStatusEnemy();
        }
        /// <summary>
        /// 味方、敵のステータスを隠す
        /// </summary>
        public void PlayOutStatus()
        {
            PlayOutStatusPlayer();
            PlayOutStatusEnemy();
        }
        /// <summary>
        /// 味方のステータスを表示
        /// </summary>
        public void PlayInStatusPlayer()
        {
            m_PlayerStatusAnim.PlayIn();
        }
        /// <summary>
        /// 敵のステータスを表示
        /// </summary>
        public void PlayInStatusEnemy()
        {
            m_EnemyStatusAnim.PlayIn();
        }
        /// <summary>
        /// 味方のステータスを隠す
        /// </summary>
        public void PlayOutStatusPlayer()
        {
            m_PlayerStatusAnim.PlayOut();
        }
        /// <summary>
        /// 敵のステータスを隠す
        /// </summary>
        public void PlayOutStatusEnemy()
        {
            m_EnemyStatusAnim.PlayOut();
        }
        /// <summary>
        /// 味方、敵のステータスを消す
        /// </summary>
        public void HideStatus()
        {
            m_PlayerStatusAnim.Hide();
            m_EnemyStatusAnim.Hide();
        }

        /// <summary>
        /// 味方スターテスクラスを取得
        /// </summary>
        public CharacterStatus GetPlayerStatus(BattleDefine.eJoinMember join)
        {
            // Casts the enum to its integer value and uses the bounds-checked integer overload.
            return GetPlayerStatus((int)join);
        }
        /// <summary>
        /// 味方ステータスクラスを取得
        /// </summary>
        public CharacterStatus GetPlayerStatus(int index)
        {
            // Returns null for an index outside the array, including negative values, instead of
            // throwing. GetEnemyStatus follows the same rule.
            if (index < 0 || index >= m_PlayerStatusObjs.Length)
            {
                return null;
            }
            return m_PlayerStatusObjs[index];
        }
        /// <summary>
        /// 味方ステータスの表示ON/OFFを一括で変更
        /// </summary>
        public void SetPlayerStatusAllEnableRender(bool flg)
        {
            for (int i = 0; i < m_PlayerStatusObjs.Length; i++)
            {
                m_PlayerStatusObjs[i].SetEnableRender(flg, false);
            }
        }
        /// <summary>
        /// 味方ステータスの座標変更
        /// </summary>
        public void SetPlayerStatusPosition(int index, Vector3 worldPoint)
        {
        }


        /// <summary>
        /// 敵ステータスクラスを取得
        /// </summary>
        public CharacterStatus GetEnemyStatus(BattleDefine.eJoinMember join)
        {
            return GetEnemyStatus((int)join);
        }
        /// <summary>
        /// 敵ステータスクラスを取得
        /// </summary>
        public CharacterStatus GetEnemyStatus(int index)
        {
            if (index < 0 || index >= m_EnemyStatusObjs.Length)
            {
                return null;
            }
            return m_EnemyStatusObjs[index];
        }
        /// <summary>
        /// 敵ステータスの表示ON/OFFを一括で変更
        /// </summary>
        public void SetEnemyStatusAllEnableRender(bool flg)
        {
            for (int i = 0; i < m_EnemyStatusObjs.Length; i++)
            {
                m_EnemyStatusObjs[i].SetEnableRender(flg, false);
            }
        }
        /// <summary>
        /// 敵ステータスの座標変更
        /// </summary>
        public void SetEnemyStatusPosition(int index, Vector3 worldPoint)
        {
        }

        /// <summary>
        /// WAVE表示
        /// </summary>
        public void SetWave(int waveIndex, int waveNum)
        {
            // waveIndex is zero-based and waveNum is the total. For example, waveIndex 0 and
            // waveNum 3 show "1 / 3".
            StringBuilder sb = new StringBuilder();
            {
                sb.Append((waveIndex + 1).ToString());
                sb.Append(" / ");
                sb.Append(waveNum.ToString());
            }
            m_WaveTextObj.text = sb.ToString();
        }

        /// <summary>
        /// メニューボタン取得
        /// </summary>
        public CustomButton GetMenuButton()
        {
            return m_MenuButton;
        }

        /// <summary>
        /// オートボタン取得
        /// </summary>
        public CustomButton GetAutoButton()
        {
            return m_AutoButton;
        }

        /// <summary>
        /// メニューボタン押下コールバック
        /// </summary>
        public void OnClickMenuButtonCallBack()
        {
            // Returns to Wait first, so a member-change or together screen that is open is
            // abandoned before the menu takes over. The top UI and status panels are then hidden
            // before subscribers are told.
            m_StateController.ForceChangeState((int)eUIState.Wait);

            EndCommandInput();

            PlayOutTopUI();
            PlayOutStatus();

            OnClickMenuButton.Call();
        }

        /// <summary>
        /// オートボタン押下コールバック
        /// </summary>
        public void OnClickAutoButtonCallBack()
        {
            OnClickAutoButton.Call();
        }

        /// <summary>
        /// オートフラグをセット
        /// </summary>
        public void SetAutoFlag(bool flag)
        {
            // Only true forces Wait and ends command input. Turning auto off just updates the
            // button, and input returns through a later StartCommandInput.
            m_AutoButton.IsDecided = flag;

            if (flag)
            {
                m_StateController.ForceChangeState((int)eUIState.Wait);

                EndCommandInput();
            }
        }

        //-------------------------------------------------------------
        //友達ボタン

        /// <summary>
        /// フレンドボタンの取得
        /// </summary>
        public BattleFriendButton GetFriendButton()
        {
            return m_BattleFriendButton;
        }

        /// <summary>
        /// 友達ボタンコールバック
        /// </summary>
        public void OnClickBattleFriendButtonCallBack()
        {
            OnClickFriendButton.Call();
        }

        public BattleOrderIndicator GetOrder()
        {
            return m_OrderIndicator;
        }

        /// <summary>
        /// 報酬表示オブジェクトの取得
        /// </summary>
        public BattleReward GetReward()
        {
            return m_BattleReward;
        }

        /// <summary>
        /// 報酬表示位置を取得
        /// </summary>
        public Vector2 GetWorldRewardPosition()
        {
            // Rescales the treasure box's UI position by the main camera's orthographic size over
            // the UI camera's, then adds the main camera position. For example, UI (2, 1), UI size
            // 5, main size 10 and camera at (3, 0) give (2/5*10+3, 1/5*10+0) = (7, 2).
            Vector2 uiPos = m_BattleReward.GetTreasureBoxRectTransform().position;
            uiPos.x = uiPos.x / SingletonMonoBehaviour<GameSystem>.Inst.UICamera.orthographicSize * m_MainCamera.orthographicSize + m_MainCamera.GetComponent<Transform>().position.x;
            uiPos.y = uiPos.y / SingletonMonoBehaviour<GameSystem>.Inst.UICamera.orthographicSize * m_MainCamera.orthographicSize + m_MainCamera.GetComponent<Transform>().position.y;
            return uiPos;
        }

        //-------------------------------------------------------------
        // コマンドセット

        /// <summary>
        /// コマンドセットを下のボタンみたいな感じで表示を変更する
        /// </summary>
        /// <param name="flg"></param>
        /// <param name="immediate"></param>
        public void ShiftDownCommandSet(bool flg, bool immediate = false)
        {
            // Thin pass-through. immediate defaults to false and is forwarded unchanged to
            // CommandSet.ShiftDown.
            m_CommandSet.ShiftDown(flg, immediate);
        }

        /// <summary>
        /// コマンドセットを全て空にする
        /// </summary>
        public void SetCommandSetBlank()
        {
            // Clears selection and the description text, locks command and owner-image input, and
            // then turns every button into its blank form.
            SetAllCommandButtonNotSelect();
            SetCommandSetEnableInput(false);
            SetEnableInputOwnerImage(false);

            // コマンドのタイプを全て変える
            for (int i = 0; i < m_CommandSet.GetButtonNum(); i++)
            {
                m_CommandSet.GetButton(i).SetupBlank();
            }
        }

        /// <summary>
        /// コマンドセットの表示ON/OFF
        /// </summary>
        private void SetCommandSetEnableRender(bool flg)
        {
            m_CommandSet.gameObject.SetActive(flg);
        }
        /// <summary>
        /// コマンドセットの入力ON/OFF
        /// </summary>
        private void SetCommandSetEnableInput(bool flg)
        {
            // The together button is always locked and unlocked together with the command set.
            m_CommandSet.SetEnableInput(flg);
            m_TogetherButton.SetEnableInput(flg);
        }

        public void SetOwnerImage(int charaID, bool isChangeOnOutOfScreen)
        {
            // Looks up the preloaded bust by character ID. When no entry matches, for example an
            // ID that was -1 or never prepared, the owner image gets a null sprite.
            for (int i = 0; i < m_CharaResourceList.Count; i++)
            {
                if (m_CharaResourceList[i].m_CharaID == charaID)
                {
                    m_OwnerImage.SetSprite(m_CharaResourceList[i].m_BustSpriteHandler.Obj, isChangeOnOutOfScreen);
                    return;
                }
            }
            m_OwnerImage.SetSprite(null, isChangeOnOutOfScreen);
        }

        /// <summary>
        /// 行動者の画像のゲームオブジェクトを取得する
        /// </summary>
        /// <returns></returns>
        public GameObject GetOwnerImageObject()
        {
            return m_OwnerImage.gameObject;
        }

        /// <summary>
        /// 行動者画像の入力ON/OFF
        /// </summary>
        public void SetEnableInputOwnerImage(bool flg)
        {
            // During the tutorial, the owner image can only be enabled from step _07_WAVE_IDX_1_TIPS_START onward;
            // this relies on the eSeq enum order. Disabling is always allowed.
            BattleTutorial.eSeq seq = m_Tutorial.GetSeq();
            if (seq != BattleTutorial.eSeq.None)
            {
                if (flg == true && seq < BattleTutorial.eSeq._07_WAVE_IDX_1_TIPS_START)
                {
                    flg = false;
                }
            }


            m_OwnerImage.SetEnableInput(flg);
        }

        /// <summary>
        /// 行動者画像を登場させる
        /// </summary>
        public void AppearOwnerImage()
        {
            // Appear is called only when the image is not already displayed.
            if (m_OwnerImage.IsDisplay == false)
            {
                m_OwnerImage.Appear();
            }
        }

        /// <summary>
        /// コマンドセットの説明を表示するためのUIを取得する
        /// </summary>
        public BattleDescription GetDescription()
        {
            return m_Description;
        }

        /// <summary>
        /// コマンドボタンを取得
        /// </summary>
        public CommandButton GetCommandButton(int index)
        {
            return m_CommandSet.GetButton(index);
        }

        /// <summary>
        /// コマンドボタンの数を取得
        /// </summary>
        public int GetCommandButtonNum()
        {
            return m_CommandSet.GetButtonNum();
        }

        /// <summary>
        /// 技ボタンクラスでコマンドの選択(押して吹き出し出た時)が行われたときに飛んでくるインスタンス
        /// </summary>
        private void OnClickCommandButtonCallBack(int index, bool isFirstSelect, bool isSilence)
        {
            // Taps are ignored unless the UI is in Wait, so buttons pressed behind the
            // member-change, together or interrupt screens have no effect.
            if (m_StateController.NowState != (int)eUIState.Wait)
            {
                return;
            }

            // 対象ボタン以外は解除
            for (int i = 0; i < m_CommandSet.GetButtonNum(); i++)
            {
                CommandButton btn = m_CommandSet.GetButton(i);

                if (btn.CommandIndex != index)
                {
                    btn.SetMode(CommandButton.eMode.None);
                }
                else
                {
                    btn.SetMode(CommandButton.eMode.Select);
                }
            }

            // The first tap only selects the button and plays the select sound.
            // OnChangeCommandButton receives the index and the silence flag, so listeners can show
            // the skill details.
            if (isFirstSelect == true)
            {
                SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.BTL_SELECT);
                OnChangeCommandButton.Call(index, isSilence);
            }
            else
            {
                // コマンドボタンを決定状態にする
                if (m_CommandSet.GetButton(index).IsEnableInput && isSilence == false)
                {
                    // コマンドボタン、行動者画像の入力を受け取れないようにする
                    SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.BTL_DECISION);
                    // The button is set to Decide and all input is locked before
                    // OnClickCommandButton fires, so subscribers see the UI already committed.
                    m_CommandSet.GetButton(index).SetMode(CommandButton.eMode.Decide);
                    EndCommandInput();
                    OnClickCommandButton.Call(index);
                }
                else
                {
                    // 決定できない場合はNG音を鳴らす
                    SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.SYS_NG);
                }
            }
        }

        /// <summary>
        /// コマンドボタンを全て未選択状態にする
        /// </summary>
        public void SetAllCommandButtonNotSelect()
        {
            for (int i = 0; i < m_CommandSet.GetButtonNum(); i++)
            {
                m_CommandSet.GetButton(i).SetMode(CommandButton.eMode.None);
            }
            m_Description.SetText(string.Empty);
        }

        /// <summary>
        /// 特定コマンドボタンを選択状態にする
        /// </summary>
        public void SetCommandButtonSelecting(int idx)
        {
            // Unlike OnClickCommandButtonCallBack, this compares loop position i, not
            // CommandIndex, and ignores the UI state. An out-of-range idx leaves every button at
            // None.
            for (int i = 0; i < m_CommandSet.GetButtonNum(); i++)
            {
                CommandButton btn = m_CommandSet.GetButton(i);
                if (i == idx)
                {
                    btn.SetMode(CommandButton.eMode.Select);
                }
                else
                {
                    btn.SetMode(CommandButton.eMode.None);
                }
            }
        }

        /// <summary>
        /// 特定コマンドボタンを決定/決定解除する
        /// </summary>
        public void SetCommandButtonDecided(int idx, bool flg)
        {
            for (int i = 0; i < m_CommandSet.GetButtonNum(); i++)
            {
                CommandButton btn = m_CommandSet.GetButton(i);
                // With flg true, only idx is set to Decide and the rest to None. With flg false,
                // every button goes to None whatever idx is.
                if (flg)
                {
                    if (i == idx)
                    {
                        btn.SetMode(CommandButton.eMode.Decide);
                    }
                    else
                    {
                        btn.SetMode(CommandButton.eMode.None);
                    }
                }
                else
                {
                    btn.SetMode(CommandButton.eMode.None);
                }
            }
        }

        /// <summary>
        /// 全てのコマンドボタンの入力状態を変更
        /// </summary>
        public void SetAllCommandButtonEnableInput(bool flg)
        {
            for (int i = 0; i < m_CommandSet.GetButtonNum(); i++)
            {
                m_CommandSet.GetButton(i).SetEnableInput(flg);
            }
        }

        /// <summary>
        /// コマンドボタンのレベルアップ演出再生
        /// </summary>
        public void PlayCommandButtonLevelup(int idx)
        {
            // 親を対象コマンドボタンのトランスフォームにセットして、中央にいるように仕向ける
            RectTransform animLevelupRectTransform = m_CommandButtonLevelUpAnimation.GetComponent<RectTransform>();
            // Moves the shared level-up animation under the target button and zeroes its local
            // position, so it plays centred on that button. It stays parented there until the next
            // call.
            animLevelupRectTransform.SetParent(m_CommandSet.GetButton(idx).CacheTransform);
            animLevelupRectTransform.localPosition = Vector3.zero;

            m_CommandButtonLevelUpAnimation.Play();
        }

        /// <summary>
        /// コマンドレベルアップアニメーション終了コールバック
        /// </summary>
        public void OnEndCommandButtonLevelUpCallBack()
        {
            // Passes on the animation-end event that Setup subscribed to, so listeners only need
            // to subscribe to BattleUI.
            OnEndCommandButtonLevelUp.Call();
        }

        //-------------------------------------------------------------
        //合体技

        public TogetherButton GetTogetherButton()
        {
            return m_TogetherButton;
        }

        public void OnClickTogetherButtonCallBack()
        {
            // OnClickTogetherButton fires only if the controller accepts the move to Together,
            // which Setup links to Wait.
            if (m_StateController.ChangeState((int)eUIState.Together) == true)
            {
                OnClickTogetherButton.Call();
            }
        }

        public TogetherSelect GetTogetherSelect()
        {
            return m_TogetherSelect;
        }

        public TogetherCutIn GetTogetherCutIn()
        {
            return m_TogetherCutIn;
        }

        public void OpenTogetherCutInSkipSelect(int[] charaIDs, eElementType[] element, BattleDefine.eJoinMember[] join, int[] skillIDs, List<BattleDefine.eJoinMember> selectOrder)
        {
            // Goes straight to the cut-in using charaIDs only. It neither opens TogetherSelect nor
            // changes the UI state.
            PlayTogetherCutIn(charaIDs);
        }

        public void OpenTogetherSelect(int[] charaIDs, eElementType[] elements, BattleDefine.eJoinMember[] join, int[] skillIDs, int selectableMax)
        {
            // Hides the top UI and only the player status panels, so enemy status stays visible
            // during selection. The select screen is activated and reset before Open.
            EndCommandInput();
            PlayOutTopUI();
            PlayOutStatusPlayer();

            m_TogetherSelect.gameObject.SetActive(true);
            m_TogetherSelect.SetCharacter(charaIDs, elements, skillIDs, join);
            m_TogetherSelect.SetSelectableMax(selectableMax);
            m_TogetherSelect.ResetSelectOrder();
            m_TogetherSelect.Open();
        }

        public void OnDecideTogetherMemberCallBack(BattleDefine.eJoinMember join)
        {
            OnDecideTogetherMember.Call(join);
        }

        public void OnDecideTogetherCallBack()
        {
            // Both status panels are hidden, subscribers receive the chosen join order, and the
            // cut-in plays the chosen characters in the same order.
            PlayOutStatus();
            OnDecideTogether.Call(m_TogetherSelect.GetSelectOrderJoin());
            PlayTogetherCutIn(m_TogetherSelect.GetSelectOrderCharaIDs().ToArray());
        }

        public void OnCancelTogetherCallBack()
        {
            // Only a successful move back to Wait fires OnCancelTogether and restarts command
            // input. Otherwise the cancel is ignored.
            if (m_StateController.ChangeState((int)eUIState.Wait) == true)
            {
                OnCancelTogether.Call();
                StartCommandInput();
            }
        }

        public void PlayTogetherCutIn(int[] charaIDs)
        {
            // Locks input and hides the top UI and status, then shows the characters right after
            // starting the cut-in.
            EndCommandInput();

            PlayOutTopUI();
            PlayOutStatus();

            m_TogetherCutIn.Play(charaIDs);

            StartTogetherCutInChara();
        }

        public void StartTogetherCutInChara()
        {
            m_TogetherCutIn.ShowChara();
        }

        public void FinishTogetherCutIn()
        {
            m_TogetherCutIn.End();
        }

        //-------------------------------------------------------------
        //技の対象のマーカー

        /// <summary>
        /// 行動キャラのマーカー取得
        /// </summary>
        public TurnOwnerMarker GetTurnOwnerMarker()
        {
            return m_TurnOwnerMarker;
        }

        /// <summary>
        /// 行動キャラのマーカー設定
        /// </summary>
        public void SetTurnOwnerMarker(bool flg, Vector3 worldPoint)
        {
            // With flg true, the world point goes through WorldToUIPosition before the marker is
            // placed. With flg false, every order-icon target cursor is cleared as well as the
            // marker being hidden.
            if (flg)
            {
                Vector2 uiPos = WorldToUIPosition(worldPoint);
                m_TurnOwnerMarker.SetPosition(uiPos.x, uiPos.y);
            }
            else
            {
                ClearTargetMarkerOrderIcon();
            }

            m_TurnOwnerMarker.SetEnableRender(flg);
        }

        /// <summary>
        /// 技の対象マーカーの表示をまとめて変更
        /// </summary>
        public void SetTargetMarkerAllEnableRender(bool flg)
        {
            for (int i = 0; i < m_TargetMarkers.Length; i++)
            {
                m_TargetMarkers[i].SetEnableRender(flg);
            }
        }

        /// <summary>
        /// 技の対象マーカーの表示を変更
        /// </summary>
        public void SetTargetMarker(int idx, bool flg, Transform refTransform, Vector3 offsetFromRefTransform, TargetMarker.eMode mode = TargetMarker.eMode.Normal)
        {
            // The reference transform and offset are updated only when showing. The mode is set in
            // both cases, so hiding still resets it to the default Normal.
            TargetMarker marker = m_TargetMarkers[idx];
            if (flg)
            {
                marker.SetTransform(refTransform, offsetFromRefTransform);
            }
            marker.SetMode(mode);
            marker.SetEnableRender(flg);
        }

        /// <summary>
        /// ターゲット先の行動者アイコンを全て解除する
        /// </summary>
        public void ClearTargetMarkerOrderIcon()
        {
            // Clears join slots 0 to 2 for both the player and the enemy party.
            for (int i = 0; i < 3; i++)
            {
                m_OrderIndicator.SetTargetCursor(BattleDefine.ePartyType.Player, (BattleDefine.eJoinMember)i, false);
                m_OrderIndicator.SetTargetCursor(BattleDefine.ePartyType.Enemy, (BattleDefine.eJoinMember)i, false);
            }
        }

        /// <summary>
        /// ターゲットに設定されているキャラに対応した行動者アイコンにマーカーを表示させる
        /// </summary>
        public void SetTargetMarkerToOrderIcon(BattleDefine.ePartyType party, BattleDefine.eJoinMember join, bool flg)
        {
            m_OrderIndicator.SetTargetCursor(party, join, flg);
        }

        /// <summary>
        /// 行動者アイコンのターゲットマーカーの表示をまとめて変更
        /// </summary>
        public void SetTargetMarkerToOrderIconPlayer(bool[] flg)
        {
            // Array position maps directly to the eJoinMember value. For example, {true, false}
            // sets the cursor on member 0 and clears it on member 1, leaving higher slots
            // untouched.
            for (int i = 0; i < flg.Length; i++)
            {
                m_OrderIndicator.SetTargetCursor(BattleDefine.ePartyType.Player, (BattleDefine.eJoinMember)i, flg[i]);
            }
        }


        /// <summary>
        /// 行動者アイコンのターゲットマーカーの表示をまとめて変更
        /// </summary>
        public void SetTargetMarkerToOrderIconEnemy(bool[] flg)
        {
            for (int i = 0; i < flg.Length; i++)
            {
                m_OrderIndicator.SetTargetCursor(BattleDefine.ePartyType.Enemy, (BattleDefine.eJoinMember)i, flg[i]);
            }
        }



        /// <summary>
        /// Set by ExecuteRetire. It is true when the retire comes from the Android back key and
        /// false when it comes from the battle menu's retire button. Subscribers to
        /// OnClickRetireButton can read it through the property.
        /// </summary>
        bool m_IsExectuteRetireFromDirect = false;

        /// <summary>
        /// ダイレクトでリタイアを行うかの判定用 true:即リタイア遷移する false:行わず従来通りのフロー
        /// </summary>
        public bool IsExectuteRetireFromDirect
        {
            get { return m_IsExectuteRetireFromDirect; }
            set { m_IsExectuteRetireFromDirect = value; }
        }


        public void OpenBattleMenuWindow()
        {
            m_BattleMenuWindow.PlayIn();
        }

        public void OnCancelBattleMenuWindowCallBack()
        {
            // Subscribers are told about the cancel first, and command input then restarts.
            OnCancelBattleMenuWindow.Call();
            StartCommandInput();
        }

        public void OnClickRetireButtonCallBack()
        {
            ExecuteRetire(false);
        }

        private void ExecuteRetire(bool isExecuteRetireFromMenu)
        {
            // ダイレクトリタイア要素を追加 //メニューのリタイアボタンから起動した場合はfalse
            m_IsExectuteRetireFromDirect = isExecuteRetireFromMenu;

            // Locks input and hides the top UI, but not the status panels, before subscribers
            // handle the retire.
            EndCommandInput();

            PlayOutTopUI();

            OnClickRetireButton.Call();
        }

        public void OpenMemberChange()
        {
            m_MemberChange.PlayIn();
        }

        public void CloseMemberChange()
        {
            m_MemberChange.PlayOut();
        }
        
        public MemberChange GetMemberChange()
        {
            return m_MemberChange;
        }
        
        public BenchStatus GetBenchStatus(BattleDefine.eJoinMember bench)
        {
            return m_MemberChange.GetBenchStatus(bench);
        }
        public void SetMasterSkillTarget(BattleDefine.ePartyType partyType, BattleDefine.eJoinMember join, int charaIDorResourceID, bool isInteractable)
        {
            if (partyType == BattleDefine.ePartyType.Player)
            {
                // Routes by party: player targets go to the player target state and any other
                // party to the enemy one, with join passed as its integer value.
                m_MemberChange.SetPlayerTargetState((int)join, charaIDorResourceID, isInteractable);
            }
            else
            {
                m_MemberChange.SetEnemyTargetState((int)join, charaIDorResourceID, isInteractable);
            }
        }

        public void StartMemberChange()
        {
            // Only when the move to MemberChange is allowed does the owner image disappear, input
            // lock and the top UI and status hide before OnMemberChange fires.
            if (m_StateController.ChangeState((int)eUIState.MemberChange) == true)
            {
                m_OwnerImage.Disappear();
                EndCommandInput();
                PlayOutTopUI();
                PlayOutStatus();
                OnMemberChange.Call();
            }
        }


        public void DecideMemberChange(int idx)
        {
            // Only an accepted return to Wait fires OnSelectMemberChange with the chosen index.
            if (m_StateController.ChangeState((int)eUIState.Wait) == true)
            {
                OnSelectMemberChange.Call(idx);
            }
        }

        /// <summary>
        /// -1 means no master-skill command is pending. DecideMasterSkill sets it only for the
        /// duration of its event.
        /// </summary>
        private int m_SelectMasterSkillCommandIndex = -1;
        private BattleDefine.eJoinMember m_SelectMasterSkillTarget = BattleDefine.eJoinMember.None;

        /// <summary>
        /// コマンド入力時に呼ばれる
        /// </summary>
        /// <param name="commandIndex"></param>
        /// <param name="target"></param>
        public void DecideMasterSkill(int commandIndex, BattleDefine.eJoinMember target)
        {
            // Holds MasterSkill only while OnSelectMasterSkill runs, then moves to Wait. The
            // command index is reset to -1, but the target keeps its last value.
            if (m_StateController.ChangeState((int)eUIState.MasterSkill) == true)
            {
                m_SelectMasterSkillCommandIndex = commandIndex;
                m_SelectMasterSkillTarget = target;
                OnSelectMasterSkill.Call(m_SelectMasterSkillCommandIndex, m_SelectMasterSkillTarget);
                m_SelectMasterSkillCommandIndex = -1;
                m_StateController.ChangeState((int)eUIState.Wait);
            }
        }

        public void CancelMemberChange()
        {
            // Only an accepted move to Wait fires OnCancelMemberChange. Command input is not
            // restarted here.
            if (m_StateController.ChangeState((int)eUIState.Wait) == true)
            {
                OnCancelMemberChange.Call();
            }
        }



        public void OpenInterruptFriendJoinSelect()
        {
            // Opens the interrupt screen only when the controller allows the move from the current
            // state. Input is locked and the top UI is hidden first.
            if (m_StateController.ChangeState((int)eUIState.InterruptFriendJoinSelect) == true)
            {
                EndCommandInput();

                PlayOutTopUI();

                m_InterruptFriendJoinSelect.PlayIn();
            }
        }

        /// <summary>
        /// Winning判定前にクリックされたマスターオーブかどうか確認する
        /// 注) WinningしていなければInterruptSelectは実行しない
        /// </summary>
        public bool JudgeInterruptFriendJoinSelect()
        {
            // No subscriber means false, so the interrupt screen is never judged needed.
            if (OnJudgeInterruptFriendJoinSelect != null)
            {
                return OnJudgeInterruptFriendJoinSelect();
            }

            return false;
        }

        public void DecideInterruptFriendJoinSelect()
        {
            // Hides the status panels, notifies subscribers and then forces Wait. Unlike cancel,
            // it does not restart command input.
            PlayOutStatus();

            OnDecideInterruptFriendJoinSelect.Call();
            m_StateController.ForceChangeState((int)eUIState.Wait);
        }

        public void CancelInterruptFriendJoinSelect()
        {
            // Forces Wait after notifying subscribers, then restarts command input so the player's
            // turn resumes.
            OnCancelInterruptFriendJoinSelect.Call();
            m_StateController.ForceChangeState((int)eUIState.Wait);

            StartCommandInput();
        }


        //-------------------------------------------------------------
        //ダメージ表示

        /// <summary>
        /// ダメージ表示取得
        /// </summary>
        public DamageValueDisplay GetDamageDisplay()
        {
            return m_DamageValueDisplay;
        }

        /// <summary>
        /// ダメージ表示
        /// </summary>
        public void DisplayDamage(int value, bool isCritical, int registHit_Or_DefaultHit_Or_WeakHit, bool isUnhappy, bool isPoison, Transform targetTransform, float offsetYfromTargetTransform)
        {
            // The arguments are reordered for DamageValueDisplay.Display: the unhappy and poison
            // flags come before the hit type.
            m_DamageValueDisplay.Display(value, isCritical, isUnhappy, isPoison, registHit_Or_DefaultHit_Or_WeakHit, targetTransform, offsetYfromTargetTransform);
        }

        /// <summary>
        /// バトルアイコンデータを表示させる外部参照	
        /// </summary>
        public PopUpIconDisplay GetPopUpIconDisplay()
        {
            return m_PopUpIconDisplay;
        }

        /// <summary>
        /// アイコン系演出のアイコン表示
        /// </summary>
        public void PopUpIcon(List<SkillActionEffectSet.IconData> iconDatas, Transform targetTransform, float offsetYfromTargetTransform)
        {
            m_PopUpIconDisplay.Display(iconDatas, targetTransform, offsetYfromTargetTransform);
        }

        /// <summary>
        /// アイコン系演出が再生中か取得
        /// </summary>
        public bool IsPlayingPopUpIcon()
        {
            return m_PopUpIconDisplay.IsPlaying();
        }


        /// <summary>
        /// バトル会話のウィンドウ取得
        /// </summary>
        public BattleMessage GetBattleMessage()
        {
            return m_BattleMessage;
        }

        /// <summary>
        /// UniqueSkillの名前演出を行うためのウィンドウ
        /// </summary>
        /// <returns></returns>
        public UniqueSkillNameWindow GetUniqueSkillNameWindow()
        {
            return m_UniqueSkillNameWindow;
        }

        /// <summary>
        /// スキル名前ウィンドウ等で使われる合計ダメージ表示を行うためのウィンドウ
        /// </summary>
        /// <returns></returns>
        public TotalDamageDisplay GetTotalDamageDisplay()
        {
            return m_TotalDamageDisplay;
        }

        public TitlePlayer GetWarningStart()
        {
            return m_Warning;
        }

        /// <summary>
        /// ワールド座標からUIPosition取得(UIPositionToWorldの逆. カメラ位置を引く)
        /// </summary>
        public Vector2 WorldToUIPosition(Vector3 worldPoint)
        {
            // Subtracts the camera position, divides by orthographicSize and multiplies by half
            // the reference height. For example, with height 1080, size 5, world x 7 and camera x
            // 2: (7-2)/5*540 = 540.
            float halfHeight = m_UICanvasScaler.referenceResolution.y * 0.5f;
            Vector3 cameraPos = m_MainCamera.transform.position;
            return new Vector2(
                (worldPoint.x - cameraPos.x) / m_MainCamera.orthographicSize * halfHeight,
                (worldPoint.y - cameraPos.y) / m_MainCamera.orthographicSize * halfHeight);
        }

        /// <summary>
        /// UIPositionからワールド座標取得
        /// </summary>
        public Vector2 UIPositionToWorld(Vector2 UIPosition)
        {
            float halfHeight  = m_UICanvasScaler.referenceResolution.y * 0.5f;
            // Scales only and adds no camera position back. For example, with height 1080 and size
            // 5, UI x 540 gives 540/540*5 = 5.
            UIPosition.x = UIPosition.x / halfHeight * m_MainCamera.orthographicSize;
            UIPosition.y = UIPosition.y / halfHeight * m_MainCamera.orthographicSize;

            return UIPosition;
        }


        /// <summary>
        /// アンドロイド戻るキー用更新
        /// </summary>
        public void UpdateAndroidBackKey()
        {
            // The back key retires directly, with the direct-retire flag set to true, whenever
            // UIUtility reports it for the menu button. It does not open the menu window.
            if (UIUtility.GetInputAndroidBackKey(m_MenuButton))
            {
                ExecuteRetire(true);
            }
        }
    }
}
