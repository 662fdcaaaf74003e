/*
 * Shows the result of a character upgrade. It fades out and loads the result UI child scene, then
 * prepares the owner's first mix effect scene for the upgraded character. When the effect is
 * ready, it hides the low background and plays the effect until it ends or the screen is tapped.
 * It then flashes in from white with the result UI and a looping effect. When the UI ends, it
 * fades out, unloads the scene, suspends the effect, brings back the global UI and background, and
 * returns to the upgrade state. An effect preparation error shows a communication error dialog
 * instead.
 */
using UnityEngine;
using Star.UI;
using Galvitia;
using Star.UI.ParameterSetting;

namespace Star
{
    public class EditState_UpgradeResult : EditState
    {
        public Star.UI.Edit.UpgradeResultUI m_UI;
        public MixEffectScene m_MixEffectScene;
        /// <summary>
        /// Fade time in seconds for the entry, white flash, exit and return fades. The Setup
        /// fade-in passes -1f instead.
        /// </summary>
        private const float FADE_SEC = 0.2f;

        public EditState_UpgradeResult(EditMain owner) : base(owner)
        {
        }

        enum eStep
        {
            None = -1,

            StartFadeOut = 0,
            StartFadeWait,

            /// <summary>
            /// StartFadeOut is 0, so First and the steps after it sit after the two entry fade
            /// steps in the enum order.
            /// </summary>
            First,
            ChildSceneLoadWait,

            EffectLoadWait,
            Setup,

            Main_0,
            Main_1,
            Main_2,

            EndFadeOut,
            EndFadeWait,
            UnloadChildSceneWait,

            /// <summary>
            /// Entered only from EffectLoadWait when preparing the effect fails.
            /// </summary>
            PrepareError,
            PrepareErrorWait,
        }
        private eStep m_Step = eStep.None;

        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.UpgradeResultUI;

        public override int GetStateID()
        {
            return (int)EditMain.eStep.Edit_UpgradeResult;
        }

        public override void OnStateEnter()
        {
            // The effect scene is taken from the owner on every entry, and index 0 must exist.
            m_MixEffectScene = m_Owner.MixEffectScenes[0];

            m_Step = eStep.StartFadeOut;
        }

        public override void OnStateExit()
        {
        }

        public override void OnDispose()
        {
            m_UI = null;
        }

        public override int OnStateUpdate()
        {
            switch (m_Step)
            {
                case eStep.StartFadeOut:
                    {
                        SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeOut(FADE_SEC, null);

                        m_Step = eStep.StartFadeWait;
                    }
                    break;

                case eStep.StartFadeWait:
                    {
                        // The child scene is loaded only once the screen is fully faded out.
                        if (SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.IsComplete())
                        {
                            m_Step = eStep.First;
                        }
                    }
                    break;

                // リソース読込開始.
                case eStep.First:
                    {
                        SceneLoader loader = SingletonMonoBehaviour<SceneLoader>.Inst;
                        loader.AdditiveChildSceneAsync(m_ChildSceneID, true);

                        m_Step = eStep.ChildSceneLoadWait;
                    }
                    break;

                // リソース読込終了待ち.
                case eStep.ChildSceneLoadWait:
                    {
                        SceneLoader loader = SingletonMonoBehaviour<SceneLoader>.Inst;
                        if (loader.IsCompleteAdditiveChildScene(m_ChildSceneID))
                        {
                            loader.ActivationChildScene(m_ChildSceneID);

                            UserDataManager userDataMng = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;

                            // UpgradeResult.m_CharaMngID, set by the upgrade state's success
                            // handler, is mapped to the character ID. The database entry for that
                            // ID picks the effect to prepare.
                            UserCharacterData userChara = userDataMng.GetUserCharaData(m_Owner.UpgradeResult.m_CharaMngID);

                            CharacterListDB_Param charaParam = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(userChara.Param.CharaID);
                            m_MixEffectScene.Prepare(charaParam.m_CharaID);

                            m_Step = eStep.EffectLoadWait;
                        }
                    }
                    break;

                case eStep.EffectLoadWait:
                    {
                        // The error check comes before the completion check, so a failed
                        // preparation never reaches Setup.
                        if (m_MixEffectScene.IsPrepareError())
                        {
                            m_Step = eStep.PrepareError;
                        }else
                        if (m_MixEffectScene.IsCompletePrepare())
                        {
                            m_Step = eStep.Setup;
                        }
                    }
                    break;

                case eStep.Setup:
                    {
                        // When the UI component is not found yet, the step stays here and tries
                        // again next frame.
                        if (SetupUI() == false)
                            break;

                        //遷移時にシーンアンロードでBGが見えてしまうので非表示にする
                        SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Hide(Star.UI.BackGround.UIBackGroundManager.eBackGroundOrderID.Low);

                        // メニュー表示開始.
                        SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeIn(-1f, null);

                        //演出の再生
                        m_MixEffectScene.Play(MixEffectScene.eAnimType.Effect);

                        m_Step = eStep.Main_0;
                    }
                    break;

                case eStep.Main_0:
                    {
                        Vector2 touchPos;
                        // A tap in this frame or the end of the effect moves on. Only a tap calls
                        // OnSkip.
                        bool isTouched = InputTouch.Inst.DetectTriggerOfSingleTouch(out touchPos, 0);
                        if (isTouched || m_MixEffectScene.IsCompletePlay())
                        {
                            m_Step = eStep.Main_1;
                            if (isTouched)
                            {
                                m_MixEffectScene.OnSkip();
                            }
                        }
                    }
                    break;

                case eStep.Main_1:
                    {
                        // Waits for the fade-in started in Setup before showing the UI, so the
                        // white flash does not overlap it.
                        if (SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.IsComplete())
                        {
                            m_UI.PlayIn();
                            m_MixEffectScene.Play(MixEffectScene.eAnimType.Loop);

                            // Setting the ratio to 1 and then fading in from white shows a white
                            // flash as the result UI and the looping effect appear.
                            SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.SetFadeRatio(1f);
                            SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeIn(Color.white, FADE_SEC, null);

                            m_Step = eStep.Main_2;
                        }
                    }
                    break;

                case eStep.Main_2:
                    {
                        if (m_UI.IsMenuEnd())
                        {
                            // The next state is fixed; the result screen always returns to the
                            // upgrade screen.
                            m_NextState = (int)EditMain.eStep.Edit_Upgrade;

                            m_Step = eStep.EndFadeOut;
                        }
                    }
                    break;

                case eStep.EndFadeOut:
                    {
                        SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeOut(FADE_SEC, null);

                        m_Step = eStep.EndFadeWait;
                    }
                    break;

                // 終了フェード待ち.
                case eStep.EndFadeWait:
                    {
                        // The child scene is unloaded only after the screen is covered, so its
                        // removal is not visible.
                        if (SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.IsComplete())
                        {
                            SceneLoader loader = SingletonMonoBehaviour<SceneLoader>.Inst;
                            loader.UnloadChildSceneAsync(m_ChildSceneID);
                            m_Step = eStep.UnloadChildSceneWait;
                        }
                    }
                    break;

                // 子シーン破棄待ち.
                case eStep.UnloadChildSceneWait:
                    {
                        SceneLoader loader = SingletonMonoBehaviour<SceneLoader>.Inst;
                        if (loader.IsCompleteUnloadChildScene(m_ChildSceneID))
                        {
                            // Reverses this screen's setup. It reopens the global UI closed by the
                            // upgrade success handler, shows the background hidden in Setup, and
                            // fades back in.
                            m_MixEffectScene.Suspend();

                            // メニュー表示開始.
                            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();

                            // BGを表示に戻す.
                            SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Show(Star.UI.BackGround.UIBackGroundManager.eBackGroundOrderID.Low);

                            SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeIn(FADE_SEC, null);

                            m_Step = eStep.None;
                            return m_NextState;
                        }
                    }
                    break;

                case eStep.PrepareError:
                    {
                        // The dialog is shown once. PrepareErrorWait has no transition in this
                        // class, so the state keeps returning -1.
                        APIUtility.ShowErrorWindowTitle(null, "通信エラーが発生しました。");
                        m_Step = eStep.PrepareErrorWait;
                    }
                    break;
                case eStep.PrepareErrorWait:
                    {
                    }
                    break;
            }

            return -1;
        }

        /// <summary>
        /// 演出しつつ表示
        /// </summary>
        public bool SetupUI()
        {
            // The result UI is found by its child scene name and set up from the owner's
            // UpgradeResult, whose values the upgrade state filled in.
            m_UI = UIUtility.GetMenuComponent<Star.UI.Edit.UpgradeResultUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
            if (m_UI == null)
                return false;

            m_UI.Setup(m_Owner.UpgradeResult);

            return true;
        }

        /// <summary>
        /// Only the base handling runs; this state does not end its own menu from back.
        /// </summary>
        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
            base.OnClickBackButton(isCallFromShortCut);
        }
    }
}
