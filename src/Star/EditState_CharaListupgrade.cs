/*
 * Shows the shared character list in upgrade mode so the player can pick a character, using the
 * same First, LoadWait, PlayIn and Main sequence as the view-mode list. The list UI is stored on
 * the owner and reused when present, and the child scene stays loaded on exit. When the menu
 * finishes, the chosen character's management id is copied into the global parameters before
 * switching to CharaListPiece, so the next state can read it there. Any other exit goes back to
 * EditTop or to the shortcut state. The global back button closes the list unless it was pressed
 * for the Upgrade shortcut itself.
 */
using CharacterListDB = Star.CharacterListDB;

namespace Star {
    /// <summary>
    /// 整魔合成キャラ一覧
    /// </summary>
    public class EditState_CharaListUpgrade : EditState {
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
        private eStep m_Step = eStep.None;

        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.CharaListUI;

        public EditState_CharaListUpgrade(EditMain owner) : base(owner) { }

        public override int GetStateID() { return (int)EditMain.eState.CharaListUpgrade; }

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
                    // Loading is skipped when the owner already holds a list UI, for example one
                    // left loaded by the view-mode list state.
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
                            // Chara leads to CharaListPiece with the chosen id; every other button
                            // value falls back to EditTop.
                            switch (this.m_Owner.CharaListUI.SelectButton) {
                                case Star.UI.Edit.CharaListUI.eButton.Chara: {
                                    SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedCharaMngID = this.m_Owner.CharaListUI.SelectCharaMngID;
                                    this.m_NextState = (int)EditMain.eState.CharaListPiece;
                                }
                                    break;
                                default: {
                                    this.m_NextState = (int)EditMain.eState.EditTop;
                                }
                                    break;
                            }
                        }

                        // None has no case in the switch, so the state idles until it is entered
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

            m_Owner.CharaListUI.SetUpgradeMode();
            m_Owner.CharaListUI.Setup();

            // Unlike the view-mode list, this setup also opens the global UI and sets scene info
            // with a back icon before hooking the back button.
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.CharaList);
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(this.OnClickBackButton);

            m_Owner.CharaListUI.PlayIn();

            return true;
        }

        /// <summary>
        /// NONE以外のボタンが押された際のコールバック
        /// </summary>
        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
            // Picking the Upgrade shortcut while already on this list only clears the shortcut
            // selection and leaves the list open; a plain back press or any other shortcut plays
            // the list out, so that Main can return the next state.
            if (isCallFromShortCut && SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SelectedShortCutButton == Star.UI.Global.GlobalUI.eShortCutButton.Upgrade) {
                SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.ResetSelectedShortCut();
            }
            else {
                base.OnClickBackButton(isCallFromShortCut);

                this.GoToMenuEnd();
            }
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
