/*
 * Shows the character list in view mode as one state of the edit screen, driven by OnStateUpdate
 * once per update through First, LoadWait, PlayIn and Main. The list UI is kept on the owner
 * rather than in this state, so when it already exists the child-scene load is skipped and that UI
 * is set up and played in again. SetupAndPlayUI hooks the global back button to OnClickBackButton,
 * which plays the list out. Main then notices that the menu has ended and returns the next state
 * id.
 */
using Galvitia;

using CharacterListDB = Star.CharacterListDB;

namespace Star {
    /// <summary>
    /// キャラ一覧
    /// </summary>
    public class EditState_CharaListView : EditState {
        /// <summary>
        /// STEP
        /// </summary>
        private enum eStep {
            None = -1,

            First,
            LoadWait,
            PlayIn,

            Main
        }
        /// <summary>
        /// None has no case in OnStateUpdate, so every update returns -1 until OnStateEnter sets
        /// First.
        /// </summary>
        private eStep m_Step = eStep.None;

        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.CharaListUI;

        public EditState_CharaListView(EditMain owner) : base(owner) { }

        public override int GetStateID() { return (int)EditMain.eState.CharaListView; }

        public override void OnStateEnter()
        {
            this.m_Step = eStep.First;
        }

        public override void OnStateExit() {}

        public override void OnDispose() {}

        public override int OnStateUpdate()
        {
            switch(this.m_Step) {
                case eStep.First: {
                    // This state never unloads its child scene, so a list UI left on the owner by
                    // an earlier visit is reused as is.
                    if (m_Owner.CharaListUI != null) {
                        this.m_Step = eStep.PlayIn;
                    }
                    else {
                        SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(this.m_ChildSceneID);
                        this.m_Step = eStep.LoadWait;
                    }
                }
                    break;

                case eStep.LoadWait: {
                    if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(this.m_ChildSceneID)) {
                        SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(this.m_ChildSceneID);

                        this.m_Step = eStep.PlayIn;
                    }
                }
                    break;

                case eStep.PlayIn: {
                    bool isSetup = this.SetupAndPlayUI();
                    if (!isSetup) {
                        // SetupAndPlayUI returns false while the list component cannot be found
                        // yet; the step stays at PlayIn and retries on the next update.
                        break;
                    }

                    this.m_Step = eStep.Main;
                }
                    break;

                case eStep.Main: {
                    if (this.m_Owner.CharaListUI.IsMenuEnd()) {
                        if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut) {
                            this.m_NextState = (int)eStateMain.ShortCut;
                        }
                        else {
                            this.m_NextState = (int)EditMain.eState.EditTop;
                        }

                        // Resetting to None keeps later updates idle until the state is entered
                        // again.
                        this.m_Step = eStep.None;

                        return this.m_NextState;
                    }
                }
                    break;
            }

            return -1;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public bool SetupAndPlayUI()
        {
            m_Owner.CharaListUI = UIUtility.GetMenuComponent<Star.UI.Edit.CharaListUI>(SceneDefine.CHILD_SCENE_INFOS[this.m_ChildSceneID].m_SceneName);
            if (m_Owner.CharaListUI == null) {
                return false;
            }

            // The mode call comes before Setup here, in the same position as in the upgrade list
            // state.
            m_Owner.CharaListUI.SetViewMode();
            m_Owner.CharaListUI.Setup();

            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(this.OnClickBackButton);

            m_Owner.CharaListUI.PlayIn();

            return true;
        }

        /// <summary>
        /// NONE以外のボタンが押された際のコールバック
        /// </summary>
        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
            base.OnClickBackButton(isCallFromShortCut);

            this.GoToMenuEnd();
        }

        //--------------以下プライベート関数--------------------

        /// <summary>
        /// メニュー終了指示
        /// </summary>
        private void GoToMenuEnd()
        {
            m_Owner.CharaListUI.PlayOut();
        }
    }
}
