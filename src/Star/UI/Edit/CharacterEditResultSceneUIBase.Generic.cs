/*
 * Drives a character edit result screen through the Hide, In, Idle, Out and End steps, and is
 * generic over the result data type. Setup stores the result and fills the before/after
 * information panel through two conversion hooks that subclasses override. PlayIn starts every
 * intro animation, and Update waits for them to finish before showing the popup, playing the voice
 * and starting the experience gauge. In Idle a tap either skips a running gauge or calls PlayOut,
 * and IsMenuEnd reports true once the outro animations finish. Setup must run before the In step
 * completes, because the popup and the voice read m_Result and m_SuccessLevel.
 */
using UnityEngine;

namespace Star.UI.Edit
{
    public class CharacterEditResultSceneUIBase<ResultType> : CharacterEditResultSceneUIBase where ResultType : EditMain.EditAdditiveSceneResultData
    {
        #region inspector setting

        /// <summary>
        /// Legacy animation players. The In and Out steps still wait on them alongside m_UIGroups,
        /// and an empty array passes those checks at once.
        /// </summary>
        [SerializeField]
        [Tooltip("廃止予定.")]
        private AnimUIPlayer[] m_AnimUIPlayerArray;

        /// <summary>
        /// Curve-animated groups that PlayInExec opens and PlayOut closes. Each must report its in
        /// or out play as done before the step moves on.
        /// </summary>
        [SerializeField]
        private UIGroup[] m_UIGroups;

        /// <summary>
        /// Bust image, destroyed when the step reaches End.
        /// </summary>
        [SerializeField]
        private BustImage m_CharaImage;

        [SerializeField]
        [Tooltip("パネル左側.骨組み共通化部.")]
        protected BeforeAfterCharacterInformationPanel m_CharaInfoPanel;

        [SerializeField]
        protected MixPopUp m_MixPopUp;

        #endregion

        /// <summary>
        /// Result passed to Setup. PlayInVoice reads its m_CharaMngID, so Setup must run before the
        /// In step finishes.
        /// </summary>
        protected ResultType m_Result;

        /// <summary>
        /// Value handed to m_MixPopUp.PlayIn when the intro ends. It stays -1 unless a subclass
        /// sets it before calling base Setup, as UpgradeResultUI does.
        /// </summary>
        protected int m_SuccessLevel = -1;

        /// <summary>
        /// 初期化.
        /// </summary>
        private void Start()
        {

        }

        /// <summary>
        /// When GameSystem is missing or unavailable, logs an error and returns with m_Result
        /// unset. Otherwise it stores the result, sets up the panel first and then applies the
        /// before/after data to it.
        /// </summary>
        public virtual void Setup(ResultType result)
        {
            if (SingletonMonoBehaviour<GameSystem>.Inst == null || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
            {
                Debug.LogError("GameSystem is failed.");
                return;
            }

            m_Result = result;

            SetupCharacterInformationPanel();

            Apply(result);
        }

        private void SetupCharacterInformationPanel()
        {
            m_CharaInfoPanel.Setup();
        }

        /// <summary>
        /// update
        /// </summary>
        protected virtual void Update()
        {
            switch (m_Step)
            {
                // 非表示.
                case eStep.Hide:
                {
                }
                break;

                // PlayIn開始～再生完了.
                case eStep.In:
                {
                    // 全部のアニメ完了したか？.
                    bool isEndAll = true;
                    // The scan stops at the first player still in STATE_IN, but every UI group is
                    // checked. The step advances only when both sets are done.
                    for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                    {
                        if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
                        {
                            // 再生が終了してない.
                            isEndAll = false;

                            break;
                        }
                    }
                    for (int i = 0; i < m_UIGroups.Length; ++i)
                    {
                        if (!m_UIGroups[i].IsDonePlayIn) isEndAll = false;
                    }

                    // 全部終わってたら.
                    if (isEndAll)
                    {
                        //成功度合いに応じた演出を再生.
                        m_MixPopUp.PlayIn(m_SuccessLevel);

                        // 編集完了したキャラのボイスを再生
                        PlayInVoice();

                        // 経験値パラメータ運用 on update
                        m_CharaInfoPanel.PlayExpGauge();
                        m_CharaInfoPanel.PlayAfterLevelAnimation();
                        // Switching to Idle enables input, but taps are still ignored there until
                        // the after-level animation reaches In_End or None.
                        ChangeStep(eStep.Idle);
                    }
                }
                break;

                // 表示中.
                case eStep.Idle:
                {
                    // Taps count only once the after-level animation has finished its in play or
                    // has no state. While it runs, touches are not read at all.
                    if (m_CharaInfoPanel.GetAfterLevelAnimationState() == (int)KeyFrame.eState.In_End
                        || m_CharaInfoPanel.GetAfterLevelAnimationState() == (int)KeyFrame.eState.None)
                    {
                        Vector2 touch;
                        {
                            if (InputTouch.Inst.DetectTriggerOfSingleTouch(out touch))
                            {
                                // A tap during gauge playback only skips the gauge. A later tap,
                                // after the gauge has stopped, starts the outro.
                                if (m_CharaInfoPanel.IsPlayingGauge())
                                {
                                    // キャラステータスの経験値ゲージ再生中はゲージ再生をスキップ
                                    m_CharaInfoPanel.SkipExpGaugePlaying();
                                }
                                else
                                {
                                    PlayOut();
                                }
                            }
                        }
                    }
                }
                break;

                // PlayOut開始～再生完了.
                case eStep.Out:
                {
                    // 全部のアニメ完了したか？.
                    bool isEndAll = true;
                    // Same completion check as the In step, but against STATE_OUT and
                    // IsDonePlayOut.
                    for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                    {
                        if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
                        {
                            // 再生が終了してない.
                            isEndAll = false;

                            break;
                        }
                    }
                    for (int i = 0; i < m_UIGroups.Length; ++i)
                    {
                        if (!m_UIGroups[i].IsDonePlayOut) isEndAll = false;
                    }

                    // 全部終わってたら.
                    if (isEndAll)
                    {
                        // End releases the bust image, and IsMenuEnd returns true from here on.
                        ChangeStep(eStep.End);
                    }
                }
                break;

                // 終了した.
                case eStep.End:
                {
                }
                break;
            }
        }

        /// <summary>
        /// モードを変更する.
        /// </summary>
        private void ChangeStep(eStep step)
        {
            // Each step sets visibility and input. Only Idle enables input, and only Hide
            // deactivates the object.
            m_Step = step;
            switch (m_Step)
            {
                // 非表示.
                case eStep.Hide:
                    {
                        this.SetEnableInput(false);
                        this.gameObject.SetActive(false);
                    }
                    break;

                // In開始.
                case eStep.In:
                    {
                        this.gameObject.SetActive(true);
                        this.SetEnableInput(false);
                    }
                    break;

                // 表示中.
                case eStep.Idle:
                    {
                        this.gameObject.SetActive(true);
                        this.SetEnableInput(true);
                    }
                    break;

                // Out開始.
                case eStep.Out:
                    {
                        this.gameObject.SetActive(true);
                        this.SetEnableInput(false);
                    }
                    break;

                // 終了.
                case eStep.End:
                    {
                        // The bust image is released once the outro has completed.
                        m_CharaImage.Destroy();
                        this.SetEnableInput(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// 開始演出再生.
        /// </summary>
        public override void PlayIn()
        {
            // 開始演出再生開始.
            this.PlayInExec();
        }

        /// <summary>
        /// 開始演出再生開始.
        /// </summary>
        private void PlayInExec()
        {
            // 初期化
            this.ChangeStep(eStep.In);
            // アニメーション再生開始
            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
            {
                // Starts every legacy player. The In step in Update polls them until none reports
                // STATE_IN.
                m_AnimUIPlayerArray[i].PlayIn();
            }
            // curve animation
            for (int i = 0; i < m_UIGroups.Length; ++i) m_UIGroups[i].Open();

            // キャラ情報パネルを開く
            this.m_CharaInfoPanel.PlayInCharacterView(true);
        }

        /// <summary>
        /// 終了演出再生.
        /// </summary>
        public override void PlayOut()
        {
            // 終了演出再生開始.
            this.ChangeStep(eStep.Out);
            // アニメーション再生開始
            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
            {
                // Reached directly from Idle on a tap. The Out step waits until none of these
                // players reports STATE_OUT.
                m_AnimUIPlayerArray[i].PlayOut();
            }

            // curve animation
            for (int i = 0; i < m_UIGroups.Length; ++i) m_UIGroups[i].Close();

            // キャラクタービュー自体を非表示
            this.m_CharaInfoPanel.SetEnableRenderCharacterView(false);
            // The popup started at the end of the In step is dismissed together with the outro.
            m_MixPopUp.PlayOut();
        }

        public override bool IsMenuEnd()
        {
            // True only after the Out step's animations have finished. It stays false if PlayOut
            // is never called.
            return m_Step == eStep.End;
        }

        /// <summary>
        /// Builds before and after data through the virtual converters, feeds both to the panel,
        /// and loads the illustration of the after state only. The base converters return default
        /// values, so subclasses override them.
        /// </summary>
        protected void Apply(ResultType result)
        {
            CharacterDataController cdc = ConvertResultDataToBeforeCharacterData(result);
            CharacterDataController after = ConvertResultDataToAfterCharacterData(result);

            ApplyCharacterInformation(cdc, after);

            {
                // キャラクタービューをロード.
                this.m_CharaInfoPanel.RequestLoadCharacterViewCharacterIllustOnly(after);
            }
        }

        /// <summary>
        /// 処理前の情報を取得.
        /// </summary>
        protected virtual CharacterDataController ConvertResultDataToBeforeCharacterData(ResultType result)
        {
            // Default returned when a subclass does not override. The subclasses shown wrap the
            // result in a CharacterDataWrapperController.
            return default(CharacterDataController);
        }

        /// <summary>
        /// 処理後の情報を取得.
        /// </summary>
        protected virtual CharacterDataController ConvertResultDataToAfterCharacterData(ResultType result)
        {
            return default(CharacterDataController);
        }

        /// <summary>
        /// The dirty flag is raised before Apply so that the panel's parameter pass runs for this
        /// before/after pair.
        /// </summary>
        protected void ApplyCharacterInformation(CharacterDataController cdc, CharacterDataController after)
        {
            m_CharaInfoPanel.OnDirtyParameter();    //情報更新チェックに maxlvup を外部から強制的に更新指示
            m_CharaInfoPanel.Apply(cdc, after);
        }

        /// <summary>
        /// 編集完了したキャラのボイスを再生
        /// </summary>
        protected void PlayInVoice()
        {
            // キャラのボイス再生
            GameSystem gameSystem = GameSystem.Inst;
            // Uses the managed ID from m_Result. When no user character matches, no voice plays.
            UserCharacterData userCharaData = gameSystem.UserDataMng.GetUserCharaData(m_Result.m_CharaMngID);
            if (userCharaData != null)
            {
                gameSystem.VoiceCtrl.Request(userCharaData.Param.NamedType, this.GetPlayInVoiceCueID());
            }
        }

        /// <summary>
        /// Voice cue played when the intro completes. Subclasses override this to choose their own
        /// cue.
        /// </summary>
        protected virtual eSoundVoiceListDB GetPlayInVoiceCueID()
        {
            return eSoundVoiceListDB.voice_006;
        }
    }
}
