/*
 * Drives the battle panel for swapping bench members and using master orb skills, as a state
 * machine advanced from Update through m_StateController. Setup must run first: it wires the
 * transitions, creates the target slot records and hooks the target and confirm windows' events.
 * PlayIn shows the panel, and Update moves it to Wait once the intro animations and cut-in
 * preparation finish. From Wait, a bench tap hands off to BattleUI, while a skill tap goes through
 * the confirm window, optionally the target window, then the cut-in, after which BattleUI receives
 * the chosen command index and target. Tutorial checks along the way raise the skill panel and
 * execute button above the tutorial's dark overlay and advance the tutorial.
 */
namespace Star.UI.Battle
{
    public class MemberChange : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Number of master skill panels that SetMasterOrb loops over; m_MasterSkillPanel must hold
        /// at least this many entries because those loops index up to it without checking the array
        /// length.
        /// </summary>
        private const int MASTER_SKILL_MAX = 3;

        [UnityEngine.SerializeField] private UIStateController m_StateController = null;
        /// <summary>
        /// Each bench entry is set up with its array index; GetBenchStatus maps a join member onto
        /// this array by subtracting 3.
        /// </summary>
        [UnityEngine.SerializeField] private BenchStatus[] m_BenchStatus = null;
        [UnityEngine.SerializeField] private UnityEngine.UI.Image m_BG = null;
        /// <summary>
        /// Intro and outro animators; Update watches their states to decide when the In and Out
        /// states are finished.
        /// </summary>
        [UnityEngine.SerializeField] private AnimUIPlayer[] m_Anim = null;

        // Master skill.
        [UnityEngine.SerializeField] private UIGroup m_MasterSkillWindow = null;
        [UnityEngine.SerializeField] private OrbIcon m_MasterOrbIcon = null;
        [UnityEngine.SerializeField] private UnityEngine.UI.Text m_MasterOrbLevelTextObj = null;
        [UnityEngine.SerializeField] private UnityEngine.UI.Text m_MasterOrbNameTextObj = null;

        [UnityEngine.SerializeField] private MasterSkillPanel[] m_MasterSkillPanel = null;

        [UnityEngine.SerializeField] private UnityEngine.Sprite m_SpriteSkillAttack = null;
        [UnityEngine.SerializeField] private UnityEngine.Sprite m_SpriteSkillMagic = null;
        [UnityEngine.SerializeField] private UnityEngine.Sprite m_SpriteSkillRecovery = null;
        [UnityEngine.SerializeField] private UnityEngine.Sprite m_SpriteSkillBuff = null;
        [UnityEngine.SerializeField] private UnityEngine.Sprite m_SpriteSkillDebuff = null;
        [UnityEngine.SerializeField] private UnityEngine.Sprite m_SpriteSkillOther = null;

        private UnityEngine.GameObject m_GameObject = null;
        /// <summary>
        /// Assigned in the Inspector but replaced in Setup with this object's own CanvasGroup,
        /// whose blocksRaycasts SetEnableInput toggles.
        /// </summary>
        [UnityEngine.SerializeField] private UnityEngine.CanvasGroup m_CanvasGroup = null;

        [UnityEngine.SerializeField] private UIGroup m_MainGroup = null;
        [UnityEngine.SerializeField] private UIGroup m_ConfirmGroup = null;
        [UnityEngine.SerializeField] private MasterSkillTargetWindow m_TargetWindow = null;

        [UnityEngine.SerializeField] private BattleUI m_UI = null;
        [UnityEngine.SerializeField] private BattleMasterSkillCutIn m_CutIn = null;

        [UnityEngine.SerializeField] private UnityEngine.UI.Text m_ConfirmSkillNameText = null;
        [UnityEngine.SerializeField] private CustomButton m_ExecuteSkillButton = null;
        [UnityEngine.SerializeField] private CustomButton m_BackButton = null;

        /// <summary>
        /// Orb data from the latest SetMasterOrb call; the skill tap, confirm and target handlers
        /// all read command data from it, so SetMasterOrb must be called before a skill can be
        /// chosen.
        /// </summary>
        private BattleMasterOrbData m_MasterOrbData = null;
        /// <summary>
        /// Index of the chosen master skill command; -1 means none, and OnEndConfirmWindow treats
        /// -1 as a cancel and returns to Wait.
        /// </summary>
        private int m_SelectMasterSkillCommandIndex = -1;
        /// <summary>
        /// Target chosen in the target window; the TargetSelect branch of Update starts the cut-in
        /// only when this is not None.
        /// </summary>
        private BattleDefine.eJoinMember m_SelectMasterSkillTarget = BattleDefine.eJoinMember.None;

        /// <summary>
        /// Per-slot snapshot of a possible target, filled by SetPlayerTargetState or
        /// SetEnemyTargetState and copied into the target window by OpenTargetWindow; isActive
        /// false hides the slot.
        /// </summary>
        private class TargetState
        {
            public bool isActive = false;
            public int id = 0;
            public bool isInteractable = false;
        }
        /// <summary>
        /// Three slots per side; the elements stay null until Setup creates them, so the target
        /// setters must not be called before Setup.
        /// </summary>
        private TargetState[] m_PlayerTargetState = new TargetState[3];
        private TargetState[] m_EnemyTargetState = new TargetState[3];

        //------------------------------------------------
        // State

        private enum eState
        {
            Hide = 0,
            In,
            Wait,
            Out,
            MemberChange,
            SkillConfirm,
            TargetSelect,
            MasterCutIn,
            /// <summary>
            /// Num is the state count passed to the state controller; Hide through MasterCutIn take
            /// the values 0 to 7, so a new state must go before Num, and Num must grow with it.
            /// </summary>
            Num = 8,
        }

        /// <summary>
        /// Leaves the panel inactive in Hide. The registered transitions describe the flow: Hide to
        /// In to Wait, Wait to MemberChange or SkillConfirm, SkillConfirm to TargetSelect or
        /// MasterCutIn, TargetSelect to MasterCutIn, Wait or Out, and Out or MasterCutIn back to
        /// Hide. masterOrbID is used only to prepare the cut-in, which Update's In branch waits on.
        /// </summary>
        public void Setup(int masterOrbID)
        {
            m_GameObject = gameObject;
            m_CanvasGroup = GetComponent<UnityEngine.CanvasGroup>();

            // Setup BenchStatus.
            for (int i = 0; i < m_BenchStatus.Length; ++i)
            {
                m_BenchStatus[i].Setup(i);
            }

            m_GameObject.SetActive(false);

            m_StateController.Setup((int)eState.Num, (int)eState.Hide, true);
            m_StateController.AddTransit((int)eState.Hide, (int)eState.In, true);
            m_StateController.AddTransit((int)eState.In, (int)eState.Wait, true);
            m_StateController.AddTransit((int)eState.In, (int)eState.Out, true);
            m_StateController.AddTransit((int)eState.Wait, (int)eState.Out, true);
            m_StateController.AddTransit((int)eState.Out, (int)eState.Hide, true);
            m_StateController.AddTransit((int)eState.Out, (int)eState.In, true);
            m_StateController.AddTransitEach((int)eState.Wait, (int)eState.SkillConfirm, true);
            m_StateController.AddTransit((int)eState.Wait, (int)eState.MemberChange, true);
            m_StateController.AddTransitEach((int)eState.MemberChange, (int)eState.Out, true);
            m_StateController.AddTransit((int)eState.SkillConfirm, (int)eState.MasterCutIn, true);
            m_StateController.AddTransit((int)eState.SkillConfirm, (int)eState.TargetSelect, true);
            m_StateController.AddTransit((int)eState.TargetSelect, (int)eState.MasterCutIn, true);
            m_StateController.AddTransit((int)eState.TargetSelect, (int)eState.Wait, true);
            m_StateController.AddTransit((int)eState.TargetSelect, (int)eState.Out, true);
            m_StateController.AddTransit((int)eState.Out, (int)eState.MasterCutIn, true);
            m_StateController.AddTransit((int)eState.MasterCutIn, (int)eState.Hide, true);

            // The target window reports the chosen slot through OnDecideTarget, and the confirm
            // window's end event drives the next step in OnEndConfirmWindow; both are subscribed
            // each time Setup runs.
            m_TargetWindow.OnDecide += OnDecideTarget;

            // Prepare.
            for (int i = 0; i < m_PlayerTargetState.Length; ++i)
            {
                m_PlayerTargetState[i] = new TargetState();
            }

            for (int i = 0; i < m_EnemyTargetState.Length; ++i)
            {
                m_EnemyTargetState[i] = new TargetState();
            }

            m_CutIn.Prepare(masterOrbID, 0);
            m_ConfirmGroup.OnEnd += OnEndConfirmWindow;
        }

        /// <summary>
        /// Records one player slot for the target window; join must be 0 to 2. A charaID of -1
        /// marks the slot inactive so OpenTargetWindow hides it, but the id and the interactable
        /// flag are still stored as given.
        /// </summary>
        public void SetPlayerTargetState(int join, int charaID, bool isInteractable)
        {
            if (charaID != -1)
            {
                m_PlayerTargetState[join].isActive = true;
                m_PlayerTargetState[join].id = charaID;
                m_PlayerTargetState[join].isInteractable = isInteractable;
            }
            else
            {
                m_PlayerTargetState[join].isActive = false;
                m_PlayerTargetState[join].id = charaID;
                m_PlayerTargetState[join].isInteractable = isInteractable;
            }
        }

        /// <summary>
        /// Enemy-side counterpart of SetPlayerTargetState, with a resourceID of -1 meaning an empty
        /// slot.
        /// </summary>
        public void SetEnemyTargetState(int join, int resourceID, bool isInteractable)
        {
            if (resourceID != -1)
            {
                m_EnemyTargetState[join].isActive = true;
                m_EnemyTargetState[join].id = resourceID;
                m_EnemyTargetState[join].isInteractable = isInteractable;
            }
            else
            {
                m_EnemyTargetState[join].isActive = false;
                m_EnemyTargetState[join].id = resourceID;
                m_EnemyTargetState[join].isInteractable = isInteractable;
            }
        }

        /// <summary>
        /// Every panel is hidden first, so with no orb (OrbID -1) the panels stay hidden, the level
        /// text is hidden and the name shows the common no-orb text. With an orb, all three panels
        /// show, but only the first CommandNum get skill data, and they are usable only when
        /// executed is false. For example, CommandNum 2 fills panels 0 and 1, while panel 2 is
        /// blank and not interactable.
        /// </summary>
        public void SetMasterOrb(BattleMasterOrbData masterOrbData, bool executed)
        {
            m_MasterOrbData = masterOrbData;

            // 全てのマスタースキルを解除.
            for (int i = 0; i < MASTER_SKILL_MAX; ++i)
            {
                m_MasterSkillPanel[i].gameObject.SetActive(false);
            }

            if (m_MasterOrbData.OrbID == -1)
            {
                m_MasterOrbIcon.Apply(m_MasterOrbData.OrbID);
                m_MasterOrbLevelTextObj.enabled = false;
                m_MasterOrbNameTextObj.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.BattleMasterNoOrb);
            }
            else
            {
                MasterOrbListDB_Param param = GameSystem.Inst.DbMng.MasterOrbListDB.GetParam(m_MasterOrbData.OrbID);

                m_MasterOrbIcon.Apply(m_MasterOrbData.OrbID);

                m_MasterOrbNameTextObj.enabled = true;
                m_MasterOrbNameTextObj.text = param.m_Name;

                m_MasterOrbLevelTextObj.enabled = true;
                // Shows the current level against the orb's limit, e.g. "3 / 5".
                m_MasterOrbLevelTextObj.text = m_MasterOrbData.OrbLv + " / " + param.m_LimitLv;

                for (int i = 0; i < MASTER_SKILL_MAX; ++i)
                {
                    m_MasterSkillPanel[i].gameObject.SetActive(true);

                    if (i < m_MasterOrbData.CommandNum)
                    {
                        m_MasterSkillPanel[i].SetInteractable(!executed); // バトル中に一度でも使用していたら、非インタラクト相当に.
                        BattleCommandData commandData = m_MasterOrbData.GetCommandDataAt(i);

                        m_MasterSkillPanel[i].SetData(commandData.SkillParam.m_SkillName, commandData.SkillParam.m_SkillDetail);
                    }
                    else
                    {
                        m_MasterSkillPanel[i].SetInteractable(false);
                        m_MasterSkillPanel[i].SetData(string.Empty, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Releases the bench entries and the cut-in.
        /// </summary>
        public void Destroy()
        {
            for (int i = 0; i < m_BenchStatus.Length; ++i)
            {
                m_BenchStatus[i].Destroy();
            }

            m_CutIn.Destroy();
        }

        /// <summary>
        /// Entering In activates the object and blocks raycasts; main group input is also switched
        /// off here and switched back on by Update once the In state ends.
        /// </summary>
        public void PlayIn()
        {
            m_MainGroup.Open();

            SetState(eState.In);
            m_BG.gameObject.SetActive(true);
            for (int i = 0; i < m_Anim.Length; ++i)
            {
                m_Anim[i].PlayIn();
            }

            m_MasterSkillWindow.Open();

            //カットインのスケール
            UnityEngine.Vector3 scale = m_UI.RectTransform.localScale;
            // Cancels out the battle UI's scale on the cut-in and applies a fixed 5/3.75 factor: a
            // UI scale of 0.5 gives 2 × 1.333, about 2.67, on x and y, with z held at 0.01.
            m_CutIn.GetComponent<UnityEngine.RectTransform>().localScale = new UnityEngine.Vector3(1f / scale.x * 5f / 3.75f, 1f / scale.y * 5f / 3.75f, 0.01f);

            GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.SYS_WINDOW_OPEN);

            m_MainGroup.SetEnableInput(false);
        }

        /// <summary>
        /// Closes the panel like PlayOutOnCutIn and also hides the cut-in character; PlayOutOnCutIn
        /// alone is used when the cut-in is about to play, so its character stays visible.
        /// </summary>
        public void PlayOut()
        {
            PlayOutOnCutIn();
            m_CutIn.HideChara();
        }

        /// <summary>
        /// Enters Out and plays the outro animations; Update switches to Hide once no animator is
        /// still in STATE_OUT.
        /// </summary>
        public void PlayOutOnCutIn()
        {
            SetState(eState.Out);

            m_BG.gameObject.SetActive(false);
            for (int i = 0; i < m_Anim.Length; ++i)
            {
                m_Anim[i].PlayOut();
            }

            m_MasterSkillWindow.Close();
        }

        public bool IsAnimPlaying()
        {
            for (int i = 0; i < m_Anim.Length; ++i)
            {
                // Hide and Wait both count as idle, so an animator that never played doesn't block
                // the cut-in from finishing.
                if (m_Anim[i].State != AnimUIPlayer.STATE_HIDE && m_Anim[i].State != AnimUIPlayer.STATE_WAIT)
                {
                    return true;
                }
            }

            return false;
        }

        //------------------------------------------------------
        // Update.
        private void Update()
        {
            // Each branch waits on animations or windows and then advances the state. Hide does
            // nothing, and SkillConfirm only idles, because the confirm window's end event drives
            // that step.
            switch ((eState)m_StateController.NowState)
            {
                case eState.Hide:
                    {
                    }
                    break;
                case eState.In:
                    {
                        // In ends only when no animator is still in STATE_IN and the cut-in
                        // reports its preparation complete; either one still pending keeps the
                        // panel in In.
                        bool isEnd = true;
                        for (int i = 0; i < m_Anim.Length; ++i)
                        {
                            if (m_Anim[i].State == AnimUIPlayer.STATE_IN)
                            {
                                isEnd = false;
                                break;
                            }
                        }

                        if (!m_CutIn.IsCompletePrepare())
                        {
                            isEnd = false;
                        }

                        if (isEnd)
                        {
                            BattleTutorial.eSeq seq = m_UI.BattleTutorial.GetSeq();
                            // In this tutorial step the owner image is lowered, and master skill
                            // panel 0 is raised one sorting order above the tutorial's dark canvas
                            // with an arrow pointing at it, so it stays visible and tappable.
                            if (seq == BattleTutorial.eSeq._08_WAVE_IDX_1_OWNER_IMAGE_SLIDE)
                            {
                                this.m_UI.GetOwnerImageObject().DetachCanvasForChangeRenderOrder(true);

                                // マスタースキルアイコンを見せてから進める.
                                {
                                    MasterSkillPanel panel = this.m_UI.GetMemberChange().GetMasterSkillPanel(0);
                                    TutorialMessage a_tutorialMessage = GameSystem.Inst.TutorialMessage;
                                    a_tutorialMessage.Open(eTutorialMessageListDB.BTL_SKILL_ICON);
                                    a_tutorialMessage.SetEnableArrow(true);
                                    a_tutorialMessage.SetArrowPosition(panel.transform.position);
                                    a_tutorialMessage.SetArrowDirection(TutorialMessage.eArrowDirection.RightBottom);
                                    a_tutorialMessage.SetEnableTrace(false);
                                    panel.gameObject.AttachCanvasForChangeRenderOrder(a_tutorialMessage.GetDarkCanvasSortingOrder() + 1, true);
                                }
                            }

                            // The character is shown before entering Wait, which also turns
                            // raycasts and main group input back on.
                            m_CutIn.ShowChara();


                            SetState(eState.Wait);

                            m_MainGroup.SetEnableInput(true);
                        }
                    }
                    break;
                case eState.Wait:
                    {
                        // Back key handling runs only while the panel waits for input.
                        this.UpdateAndroidBackKey();
                    }
                    break;
                case eState.Out:
                    {
                        bool isEnd = true;
                        for (int i = 0; i < m_Anim.Length; ++i)
                        {
                            if (m_Anim[i].State == AnimUIPlayer.STATE_OUT)
                            {
                                isEnd = false;
                                break;
                            }
                        }

                        if (isEnd)
                        {
                            SetState(eState.Hide);
                        }
                    }
                    break;
                case eState.SkillConfirm:
                    {
                        if (m_ConfirmGroup.IsDonePlayOut)
                        {
                        }
                    }
                    break;
                case eState.TargetSelect:
                    {
                        // Acts once the target window has finished closing: with a target decided,
                        // it plays the cut-in for the chosen command and the outro; otherwise it
                        // returns to Wait.
                        if (m_TargetWindow.IsDonePlayOut)
                        {
                            if (m_SelectMasterSkillTarget != BattleDefine.eJoinMember.None)
                            {
                                m_CutIn.Play(m_SelectMasterSkillCommandIndex);
                                PlayOutOnCutIn();
                                SetState(eState.MasterCutIn);
                            }
                            else
                            {
                                SetState(eState.Wait);
                                m_MainGroup.SetEnableInput(true);
                            }
                        }
                    }
                    break;
                case eState.MasterCutIn:
                    {
                        // Waits for both the cut-in and the outro animations, then hands the
                        // command index and target to BattleUI and hides the panel.
                        if (m_CutIn.IsCompletePlay() && !IsAnimPlaying())
                        {
                            m_UI.DecideMasterSkill(m_SelectMasterSkillCommandIndex, m_SelectMasterSkillTarget);
                            SetState(eState.Hide);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 状態制御.
        /// </summary>
        private bool SetState(eState state)
        {
            // The side effects run only when the controller accepts the change, and the return
            // value reports that. Only Hide, In, Wait and Out change activation and input here.
            if (m_StateController.ChangeState((int)state) == true)
            {
                switch (state)
                {
                    case eState.Hide:
                        {
                            m_GameObject.SetActive(false);
                            SetEnableInput(false);
                        }
                        break;
                    case eState.In:
                        {
                            m_GameObject.SetActive(true);
                            SetEnableInput(false);
                        }
                        break;
                    case eState.Wait:
                        {
                            m_GameObject.SetActive(true);
                            SetEnableInput(true);
                            m_MainGroup.SetEnableInput(true);
                        }
                        break;
                    case eState.Out:
                        {
                            m_GameObject.SetActive(true);
                            SetEnableInput(false);
                        }
                        break;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Ignored outside Wait, so a back press during windows, the cut-in or animations has no
        /// effect.
        /// </summary>
        public void OnClickBackButtonCallBack()
        {
            if (this.m_StateController.NowState != (int)eState.Wait)
            {
                return;
            }
            m_CutIn.HideChara();
            m_UI.CancelMemberChange();
        }

        //------------------------------------------------------------
        // 参照系.

        public MasterSkillPanel GetMasterSkillPanel(int index)
        {
            // Returns null for an index outside the panel array.
            if (index >= 0 && index < m_MasterSkillPanel.Length)
            {
                return m_MasterSkillPanel[index];
            }

            return null;
        }

        public BenchStatus GetBenchStatus(BattleDefine.eJoinMember member)
        {
            // The join member's integer value minus 3 is the bench index, so a value of 4 gives
            // entry 1; a value below 3 or past the array end throws.
            return m_BenchStatus[(int)member - 3];
        }

        //------------------------------------------------------------
        // 操作系.
        public void SetEnableInput(bool flg)
        {
            // Switches pointer input for the whole panel through raycast blocking; m_MainGroup
            // input is switched separately.
            m_CanvasGroup.blocksRaycasts = flg;
        }

        private void CloseSkillConfirm()
        {
            m_ConfirmGroup.Close();
        }

        // Tap.
        public void DecideMember(int idx)
        {
            // The index reaches BattleUI only when the controller allows entering MemberChange.
            if (m_StateController.ChangeState((int)eState.MemberChange) == true)
            {
                m_UI.DecideMemberChange(idx);
            }
        }

        // Tap.
        public void OnClickMasterSkill(int idx)
        {
            // Open confirm window...            
            if (m_StateController.ChangeState((int)eState.SkillConfirm) == true)
            {
                // The index is stored only after SkillConfirm is accepted, so taps outside Wait do
                // not overwrite it; the cancel paths reset it to -1.
                m_SelectMasterSkillCommandIndex = idx;

                BattleCommandData commandData = m_MasterOrbData.GetCommandDataAt(m_SelectMasterSkillCommandIndex);
                m_ConfirmSkillNameText.text = commandData.SkillParam.m_SkillName;
                m_ConfirmGroup.Open();

                // チュートリアル制御.
                {
                    BattleTutorial.eSeq seq = m_UI.BattleTutorial.GetSeq();

                    // In the tutorial step, panel 0 goes back to its normal render order, and
                    // OnIdleConfirmWindow is hooked to point at the execute button once the
                    // confirm window is idle.
                    if (seq == BattleTutorial.eSeq._08_WAVE_IDX_1_OWNER_IMAGE_SLIDE)
                    {
                        MasterSkillPanel panel = this.GetMasterSkillPanel(0);
                        panel.gameObject.DetachCanvasForChangeRenderOrder(true);
                        m_ConfirmGroup.OnIdle += OnIdleConfirmWindow;
                    }
                }
            }
        }

        public void OnIdleConfirmWindow()
        {
            // Unsubscribes itself first, so it runs once for each subscription made in
            // OnClickMasterSkill.
            m_ConfirmGroup.OnIdle -= OnIdleConfirmWindow;

            // チュートリアル制御.
            {
                BattleTutorial.eSeq seq = m_UI.BattleTutorial.GetSeq();

                if (seq == BattleTutorial.eSeq._08_WAVE_IDX_1_OWNER_IMAGE_SLIDE)
                {
                    CustomButton t_button = m_ExecuteSkillButton;

                    if (t_button != null)
                    {
                        TutorialMessage a_tutorialMessage = GameSystem.Inst.TutorialMessage;
                        a_tutorialMessage.SetEnableArrow(true);
                        a_tutorialMessage.SetArrowPosition(t_button.transform.position);
                        a_tutorialMessage.SetArrowDirection(TutorialMessage.eArrowDirection.RightBottom);
                        // Raises the execute button above the dark canvas so it stays tappable
                        // during the tutorial.
                        t_button.gameObject.AttachCanvasForChangeRenderOrder(a_tutorialMessage.GetDarkCanvasSortingOrder() + 1, true);
                    }
                }
            }
        }

        // Tap.
        public void OnClickConfirmSkillButtonCallBack()
        {
            // Closes the window but keeps the command index, so OnEndConfirmWindow goes on to
            // target selection or the cut-in.
            this.CloseSkillConfirm();

            // チュートリアル制御.
            {
                BattleTutorial.eSeq seq = m_UI.BattleTutorial.GetSeq();

                if (seq == BattleTutorial.eSeq._08_WAVE_IDX_1_OWNER_IMAGE_SLIDE)
                {
                    // Puts footer button 0 back at its normal render order, clears the tutorial
                    // message and advances the tutorial sequence.
                    Star.UI.Window.FooterButton button = m_ConfirmGroup.Window.GetFooterButton(0);
                    if (button != null)
                    {
                        button.gameObject.DetachCanvasForChangeRenderOrder(true);
                    }
                    
                    TutorialMessage a_tutorialMessage = GameSystem.Inst.TutorialMessage;
					a_tutorialMessage.Clear();

                    m_UI.BattleTutorial.ApplyNextSeq();
                }
            }
        }

        // Tap.
        public void OnClickCancelSkillButtonCallBack()
        {
            // Clearing the index before closing makes OnEndConfirmWindow return to Wait instead of
            // running the skill.
            m_SelectMasterSkillCommandIndex = -1;
            this.CloseSkillConfirm();
        }

        /// <summary>
        /// Runs when the confirm window finishes closing. Single-target skills (MySingle,
        /// TgtSingle) move to TargetSelect and open the target window; every other target type
        /// plays the cut-in at once and enters MasterCutIn, later passing the current
        /// m_SelectMasterSkillTarget to BattleUI.
        /// </summary>
        public void OnEndConfirmWindow()
        {
            if (m_SelectMasterSkillCommandIndex != -1)
            {
                BattleCommandData commandData = m_MasterOrbData.GetCommandDataAt(m_SelectMasterSkillCommandIndex);

                switch (commandData.MainSkillTargetType)
                {
                    case eSkillTargetType.MySingle:
                    case eSkillTargetType.TgtSingle:
                        {
                            if (m_StateController.ChangeState((int)eState.TargetSelect) == true)
                            {
                                this.OpenTargetWindow();
                            }
                        }
                        break;
                    default:
                        {
                            m_CutIn.Play(m_SelectMasterSkillCommandIndex);
                            PlayOutOnCutIn();
                            SetState(eState.MasterCutIn);
                        }
                        break;
                }
            }
            else
            {
                SetState(eState.Wait);
                m_MainGroup.SetEnableInput(true);
            }
        }

        //--------------------------------------------------------

        private void SetTargetState(int idx, bool isDisplay, eCharaResourceType resType, int id, bool interactable)
        {
            // A displayed slot is activated and given a player or enemy icon by resType; a
            // displayed slot of any other type is left as it is. The interactable flag is applied
            // in every case.
            if (isDisplay == true)
            {
                if (resType == eCharaResourceType.Player)
                {
                    m_TargetWindow.SetActive(idx, isDisplay);
                    m_TargetWindow.SetPlayerIcon(idx, id);
                }
                else if (resType == eCharaResourceType.Enemy)
                {
                    m_TargetWindow.SetActive(idx, isDisplay);
                    m_TargetWindow.SetEnemyIcon(idx, id);
                }
            }
            else
            {
                m_TargetWindow.SetActive(idx, false);
            }

            m_TargetWindow.SetInteractable(idx, interactable);
        }

        /// <summary>
        /// Uses the player slots for MySingle and the enemy slots otherwise; OnEndConfirmWindow
        /// calls it only for MySingle and TgtSingle.
        /// </summary>
        public void OpenTargetWindow()
        {
            BattleCommandData commandData = m_MasterOrbData.GetCommandDataAt(m_SelectMasterSkillCommandIndex);

            if (commandData.MainSkillTargetType == eSkillTargetType.MySingle)
            {
                m_TargetWindow.SetMode(MasterSkillTargetWindow.eMode.Player);
                for (int i = 0; i < m_PlayerTargetState.Length; ++i)
                {
                    SetTargetState(i, m_PlayerTargetState[i].isActive, eCharaResourceType.Player, m_PlayerTargetState[i].id, m_PlayerTargetState[i].isInteractable);
                }
            }
            else
            {
                m_TargetWindow.SetMode(MasterSkillTargetWindow.eMode.Enemy);
                for (int i = 0; i < m_EnemyTargetState.Length; ++i)
                {
                    SetTargetState(i, m_EnemyTargetState[i].isActive, eCharaResourceType.Enemy, m_EnemyTargetState[i].id, m_EnemyTargetState[i].isInteractable);
                }
            }

            m_TargetWindow.Open();
        }

        public void OnClickTargetSelectFootButtonCallBack()
        {
            // Both buttons close the skill confirm group; any button other than Back also clears
            // the command index first, so OnEndConfirmWindow takes the return-to-Wait path.
            if(this.m_TargetWindow.LastPressedFooterButtonID == (int)MasterSkillTargetWindow.eFootButton.Back)
            {
                this.CloseSkillConfirm();
            }
            else
            {
                m_SelectMasterSkillCommandIndex = -1;
                this.CloseSkillConfirm();
            }
        }

        public void OnDecideTarget(int targetIdx)
        {
            // The slot index is cast directly to a join member; closing the window lets Update's
            // TargetSelect branch start the cut-in once the window has played out.
            m_SelectMasterSkillTarget = (BattleDefine.eJoinMember)targetIdx;
            m_TargetWindow.Close();
        }

        public void UpdateAndroidBackKey()
        {
            // Checks the back key against m_BackButton on each frame in Wait.
            UIUtility.UpdateAndroidBackKey(m_BackButton, null);
        }
    }
}
