/*
 * Plays the evolution result sequence. After a short fade out, it loads the result child scene and
 * prepares the shared evolution mix effect for the source character. It then shows the effect
 * animation, the result UI and a looping animation, and a touch during the effect skips ahead to
 * the result UI. When the UI finishes, the state fades out, unloads the child scene, stops the
 * effect and restores the global UI and low background, and only then returns CharaListEvolution.
 * The character data comes from the EvolutionResult record that the evolution state stored on the
 * owner.
 */
using SimpleTableDB = Star.SimpleTableDB;
using CharacterListDB = Star.CharacterListDB;
using CharacterListDB_Param = Star.CharacterListDB_Param;

using UnityEngine;

namespace Star {
    /// <summary>
    /// 進化結果演出
    /// </summary>
    public class EditState_EvolutionResult : EditState {
        /// <summary>
        /// STEP
        /// </summary>
        private enum eStep {
            None = -1,
            StartFadeOut,
            StartFadeWait,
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

            PrepareError,
            PrepareErrorWait,
        }
        /// <summary>
        /// None has no case in the switch, so updates return -1 until OnStateEnter starts at
        /// StartFadeOut.
        /// </summary>
        private eStep m_Step = eStep.None;

        public Star.UI.Edit.EvolutionResultUI m_UI;
        /// <summary>
        /// Taken from the owner's MixEffectScenes on each entry, indexed by the Evolution mix mode;
        /// it belongs to the owner and is not created here.
        /// </summary>
        public MixEffectScene m_MixEffectScene;

        /// <summary>
        /// Fade duration in seconds, passed to most fades here; the fade in at Setup gives no
        /// explicit duration.
        /// </summary>
        private const float FADE_SEC = 0.2f;

        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.EvolutionResultUI;

        //==============================
        // Constructor
        //==============================
        public EditState_EvolutionResult(EditMain owner) : base(owner) { }

        //==============================
        // EditState override
        //==============================
        public override int GetStateID() { return (int)EditMain.eState.EvolutionResult; }

        public override void OnStateEnter()
        {
            m_MixEffectScene = m_Owner.MixEffectScenes[(int)EditMain.eMixMode.Evolution];

            this.m_Step = eStep.StartFadeOut;
        }

        public override void OnStateExit() {}

        public override void OnDispose()
        {
            m_UI = null;
        }

        public override int OnStateUpdate()
        {
            switch(this.m_Step) {
                case eStep.StartFadeOut: {
                    SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeOut(FADE_SEC);
                    this.m_Step = eStep.StartFadeWait;
                }break;
                case eStep.StartFadeWait: {
                    if(SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.IsComplete()) {
                        this.m_Step = eStep.First;
                    }
                }break;
                case eStep.First: {
                    SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(this.m_ChildSceneID);
                    this.m_Step = eStep.ChildSceneLoadWait;
                }break;
                case eStep.ChildSceneLoadWait: {
                    if (!SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(this.m_ChildSceneID)) {
                        break;
                    }

                    SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(this.m_ChildSceneID);

                    //合成演出エフェクトの準備、キャラ情報設定（テクスチャのロードがあるから事前に行っておく必要がありそう）
                    {
                        // The effect is prepared with the CharaID looked up in the character list
                        // by the pre-evolution id stored in the result record.
                        CharacterListDB_Param charaListParam = CharacterListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB, m_Owner.EvolutionResult.m_SrcCharaID);
                        m_MixEffectScene.Prepare(charaListParam.m_CharaID);
                    }
                    this.m_Step = eStep.EffectLoadWait;
                }break;
                case eStep.EffectLoadWait: {
                    // The error check comes before the completion check, so a failed prepare goes
                    // to PrepareError even if completion is also reported.
                    if(m_MixEffectScene.IsPrepareError()) {
                        this.m_Step = eStep.PrepareError;
                    } else if (m_MixEffectScene.IsCompletePrepare()) {
                        this.m_Step = eStep.Setup;
                    }
                }break;
                case eStep.Setup: {
                        bool bSetup = SetupUI();
                        if (!bSetup) {
                            // SetupUI returns false while the result UI component is missing, and
                            // Setup is retried on the next update.
                            break;
                        }
                        // The low background is hidden while the effect plays and is shown again
                        // in UnloadChildSceneWait.
                        SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Hide(Star.UI.BackGround.UIBackGroundManager.eBackGroundOrderID.Low);
                        SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeIn();
                        m_MixEffectScene.Play(MixEffectScene.eAnimType.Effect);
                        this.m_Step = eStep.Main_0;
                    }
                    break;
                case eStep.Main_0: {
                        Vector2 touchPosition;
                        bool isTrigger = InputTouch.Inst.DetectTriggerOfSingleTouch(out touchPosition);
                        // Example: a touch two frames into the effect calls OnSkip and moves on at
                        // once; with no touch, the step waits for IsCompletePlay.
                        if (isTrigger || this.m_MixEffectScene.IsCompletePlay()) {
                            m_Step = eStep.Main_1;
                            if(isTrigger) {
                                m_MixEffectScene.OnSkip();
                            }
                        }
                    }
                    break;
                case eStep.Main_1: {
                        // Main_1 waits for the fade in started in Setup to finish before showing
                        // the result UI.
                        if(!SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.IsComplete()) {
                            break;
                        }
                        
                        m_UI.PlayIn();
                        m_MixEffectScene.Play(MixEffectScene.eAnimType.Loop);
                        // This fade in starts from white, so the result screen appears out of a
                        // white flash.
                        SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeIn(Color.white, FADE_SEC);
                        this.m_Step = eStep.Main_2;
                    }
                    break;
                case eStep.Main_2: {
                    // The next state is always the evolution list; the result UI has no other exit
                    // here.
                    if (this.m_UI.IsMenuEnd()) {
                        this.m_NextState = (int)EditMain.eState.CharaListEvolution;
                        this.m_Step = eStep.EndFadeOut;
                    }
                }break;
                case eStep.EndFadeOut: {
                    SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeOut(FADE_SEC);
                    this.m_Step = eStep.EndFadeWait;
                }break;
                case eStep.EndFadeWait: {
                    if (SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.IsComplete()) {
                        // Unloading starts only after the screen is fully faded out, so the scene
                        // change is hidden.
                        SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(this.m_ChildSceneID);
                        this.m_Step = eStep.UnloadChildSceneWait;
                    }
                }break;
                case eStep.UnloadChildSceneWait: {
                    if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(this.m_ChildSceneID)) {
                        //エフェクトを止めてバックグラウンドを戻す
                        m_MixEffectScene.Suspend();
                        // The global UI, closed by the evolution state on success, is reopened
                        // here before the next state id is returned.
                        SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
                        SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Show(Star.UI.BackGround.UIBackGroundManager.eBackGroundOrderID.Low);
                        SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeIn(FADE_SEC);

                        this.m_Step = eStep.None;
                        return this.m_NextState;
                    }
                }
                    break;
                case eStep.PrepareError: {
                    APIUtility.ShowErrorWindowTitle(null, "通信エラーが発生しました。");
                    // Moving to PrepareErrorWait at once means the error window is shown only
                    // once; that step does nothing, and the method keeps returning -1.
                    m_Step = eStep.PrepareErrorWait;
                }break;
                case eStep.PrepareErrorWait:{
                }
                break;
            }

            return -1;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public bool SetupUI()
        {
            m_UI = UIUtility.GetMenuComponent<Star.UI.Edit.EvolutionResultUI>(SceneDefine.CHILD_SCENE_INFOS[this.m_ChildSceneID].m_SceneName);
            if (m_UI == null) {
                return false;
            }

            // The result UI is built from the same EvolutionResult record used for the effect.
            m_UI.Setup(m_Owner.EvolutionResult);
            return true;
        }

        /// <summary>
        /// NONE以外のボタンが押された際のコールバック
        /// </summary>
        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
            base.OnClickBackButton(isCallFromShortCut);
        }
    }
}
