/*
 * Runs the build shop's sell list as one state of the shop state machine, advancing one step per
 * OnStateUpdate call. OnStateEnter rewinds to First. The steps load the list child scene
 * additively, activate it, set up and play in the list UI, and wait for the menu to end. Then they
 * pick the next state and unload the child scene. Back presses start the play-out through
 * GoToMenuEnd, and the Main step notices the end through the UI. Every update returns -1 until the
 * unload completes, and then it returns the chosen state.
 */
using UnityEngine;

using Star.UI.Global;

namespace Star
{
    public class ShopState_BuildSale : ShopState
    {
		/// <summary>
		/// None is set once the state finishes, and no case matches it, so later updates return -1
		/// until OnStateEnter sets First again.
		/// </summary>
		private enum eStep
        {
            None = -1,

            First = 0,
            LoadStart,
            LoadWait,

            PlayIn,

            Main, 

            UnloadChildSceneWait,
        }


        Star.UI.Room.RoomShopListUI m_UI;
		/// <summary>
		/// Created once per state object and handed to the UI's Setup each time the list is shown.
		/// </summary>
		Star.UI.Room.RoomObjShopList m_RoomObjShopList = new Star.UI.Room.RoomObjShopList();
        ShopState_BuildSale.eStep m_Step = ShopState_BuildSale.eStep.None;
        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.RoomShopListUI;





		public ShopState_BuildSale(ShopMain owner) : base(owner) {}

		public override int GetStateID()
        {
            return (int)eMainState.BuildShopSale;
        }

        public override void OnStateEnter()
        {
            m_Step = eStep.First;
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
			switch(m_Step){
				case eStep.First:
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID, true);
					m_Step = eStep.LoadWait;
                    break;

				case eStep.LoadWait:
					// Activation waits until the additive load reports complete, because PlayIn
					// then looks up the UI by the child scene's name.
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID)){
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);
						m_Step = eStep.PlayIn;
					}
					break;

                case eStep.PlayIn:
                {
                    // If the UI component can't be found yet, the step stays at PlayIn and setup
                    // is retried on the next update.
                    bool isSetupAndPlayUI = this.SetupAndPlayUI();
                    if (!isSetupAndPlayUI) break;
					m_Step = eStep.Main;
				}
                break;

				case eStep.Main:
				// A shortcut from the global UI takes priority over the list's own transit.
				// Otherwise only the Room transit leaves for another scene, and any other value
				// returns to the build top state.
				if (m_UI.IsMenuEnd()) {
						if(SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut){
							m_NextState = (int)eMainState.GoToCommon;
						}else{
							switch(m_UI.Transit) {
								default:
									m_NextState = (int)eMainState.BuildTop;
									break;
								case Star.UI.Room.RoomShopListUI.eTransit.Room:
									m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Room;
									m_NextState = (int)eMainState.GoToCommon;
									break;
							}
                        }
						// The chosen state waits in m_NextState until the unload completes.
						SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ChildSceneID);
						m_Step = eStep.UnloadChildSceneWait;
				}
				break;

				case eStep.UnloadChildSceneWait:
					if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(m_ChildSceneID)){
						m_Step = eStep.None;
						return m_NextState;
					}
					break;

            }

            return -1;
        }

        private bool SetupAndPlayUI()
        {
			m_UI = UIUtility.GetMenuComponent<Star.UI.Room.RoomShopListUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
            if (m_UI == null){
                return false;
            }
			// The mode is set before Setup, so the list is built in Have mode, showing owned
			// objects (the buy list's state sets Shop mode).
			m_UI.SetMode(GetListMode());
			m_UI.Setup(this.m_RoomObjShopList); 
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
			m_UI.PlayIn();

            return true;
        }

        protected virtual Star.UI.Room.RoomObjListWindow.eMode GetListMode()
        {
            return Star.UI.Room.RoomObjListWindow.eMode.Have;
        }

        /// <summary>
        /// Runs the base back handling first, then plays the list out so the Main step can see the
        /// menu end.
        /// </summary>
        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
			base.OnClickBackButton(isCallFromShortCut);
			GoToMenuEnd();
			
        }
		/// <summary>
		/// ボタンが押された時に呼び出されるコールバック
		/// </summary>
		private void OnClickButtonCallBack()
        {
            GoToMenuEnd();
        }
		/// <summary>
		/// 普通に画面遷移を始める
		/// </summary>
		private void GoToMenuEnd()
        {
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
            m_UI.PlayOut();
        }
	}
}
