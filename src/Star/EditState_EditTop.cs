/*
 * Runs the edit top menu. It loads its own child scene on every entry, sets up the menu with the
 * scroll position kept on the owner, waits for the menu to end and then maps the pressed button to
 * the next edit state. Unlike the list states, it unloads the child scene before leaving and
 * returns the next state id only once the unload completes, so m_UI is looked up afresh on each
 * entry. The global back button either cancels a repeated Edit shortcut or plays the menu out,
 * after which Main handles the transition.
 */
using UnityEngine;

namespace Star {
    /// <summary>
    /// 編集トップ
    /// </summary>
    public class EditState_EditTop : EditState {
        /// <summary>
        /// STEP
        /// </summary>
        private enum eStep {
            None = -1,
            First,
            LoadWait,
            PlayIn,

            Main,
            UnloadChildSceneWait,
        }
        /// <summary>
        /// None has no case in OnStateUpdate, so the state returns -1 until OnStateEnter sets
        /// First.
        /// </summary>
        private eStep m_Step = eStep.None;

        /// <summary>
        /// Looked up again in SetupAndPlayUI on every entry and cleared in OnDispose.
        /// </summary>
        private Star.UI.Edit.EditTopUI m_UI;

        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.EditTopUI;

        public EditState_EditTop(EditMain owner) : base(owner) { }

        public override int GetStateID() { return (int)EditMain.eState.EditTop; }

        public override void OnStateEnter()
        {
            this.m_Step = eStep.First;
        }

        public override void OnStateExit() {}

        public override void OnDispose()
        {
            m_UI = null;
        }

        public override int OnStateUpdate()
        {
            switch(this.m_Step) {
                case eStep.First: {
                    SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(this.m_ChildSceneID);
                    this.m_Step = eStep.LoadWait;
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
                        // SetupAndPlayUI returns false while the menu component is not found, so
                        // PlayIn is retried on the next update.
                        break;
                    }

                    this.m_Step = eStep.Main;
                }
                    break;

                case eStep.Main: {
                    if (this.m_UI.IsMenuEnd()) {
                        // The scroll position is copied to the owner before the scene is unloaded,
                        // and SetupAndPlayUI passes it back to Setup on the next entry, so the
                        // menu keeps its position when the player returns to it.
                        m_Owner.ScrollValue = m_UI.GetScrollValue();

                        if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut) {
                            this.m_NextState = (int)eStateMain.ShortCut;
                        }
                        else {
                            switch (this.m_UI.SelectButton) {
                                case Star.UI.Edit.EditTopUI.eButton.PartyEdit: {
                                    // Party data is saved on the owner before the party editor is
                                    // entered.
                                    m_Owner.SavePartyData();
                                    this.m_NextState = (int)EditMain.eState.PartyEdit;
                                }
                                    break;
                                case Star.UI.Edit.EditTopUI.eButton.SupportPartyEdit: {
                                    this.m_NextState = (int)EditMain.eState.SupportPartyEdit;
                                }
                                    break;
                                case Star.UI.Edit.EditTopUI.eButton.MasterEquip: {
                                    this.m_NextState = (int)EditMain.eState.EquipSwap;
                                }
                                    break;
                                case Star.UI.Edit.EditTopUI.eButton.Upgrade: {
                                    this.m_NextState = (int)EditMain.eState.CharaListUpgrade;
                                }
                                    break;
                                case Star.UI.Edit.EditTopUI.eButton.LimitBreak: {
                                    this.m_NextState = (int)EditMain.eState.CharaListLimit;
                                }
                                    break;
                                case Star.UI.Edit.EditTopUI.eButton.Evolution: {
                                    this.m_NextState = (int)EditMain.eState.CharaListEvolution;
                                }
                                    break;
                                case Star.UI.Edit.EditTopUI.eButton.CharaView: {
                                    this.m_NextState = (int)EditMain.eState.CharaListView;
                                }
                                    break;
                                // Any other button value sets the owner's next scene id to Town
                                // and leaves through the shortcut state.
                                default: {
                                    m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Town;
                                    this.m_NextState = (int)eStateMain.ShortCut;
                                }
                                    break;
                            }
                        }

                        // The chosen state is held in m_NextState and returned only after
                        // UnloadChildSceneWait sees the unload complete.
                        SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(this.m_ChildSceneID);
                        this.m_Step = eStep.UnloadChildSceneWait;
                    }
                }
                    break;

                case eStep.UnloadChildSceneWait: {
                    if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(this.m_ChildSceneID)) {
                        // Resetting to None makes later updates idle until the state is entered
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
            m_UI = UIUtility.GetMenuComponent<Star.UI.Edit.EditTopUI>(SceneDefine.CHILD_SCENE_INFOS[this.m_ChildSceneID].m_SceneName);
            if (m_UI == null) {
                return false;
            }

            m_UI.Setup(m_Owner.ScrollValue);

            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Home, eSceneInfo.Edit);
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(this.OnClickBackButton);

            m_UI.PlayIn();

            return true;
        }

        /// <summary>
        /// NONE以外のボタンが押された際のコールバック
        /// </summary>
        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
            // Pressing the Edit shortcut while already on this menu only clears the shortcut
            // selection and keeps the menu open.
            if (isCallFromShortCut && SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SelectedShortCutButton == Star.UI.Global.GlobalUI.eShortCutButton.Edit) {
                SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.ResetSelectedShortCut();
            }
            else {
                // For any other shortcut, the scene info is closed and the shortcut state is
                // stored before the menu plays out; Main stores the same state again when it sees
                // the shortcut at menu end.
                if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut) {
                    this.m_NextState = ((int)eStateMain.ShortCut);
                    SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
                }

                base.OnClickBackButton(isCallFromShortCut);

                this.GoToMenuEnd();
            }
        }

        /// <summary>
        /// ボタンが押された時
        /// </summary>
        private void OnClickButton()
        {}

        /// <summary>
        /// メニュー終了指示
        /// </summary>
        private void GoToMenuEnd()
        {
            m_UI.PlayOut();
        }
    }
}
