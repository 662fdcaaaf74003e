/*
 * Runs the shop's top menu, choosing between trade, weapon and build, with the same load, play-in,
 * main and unload cycle as the other shop menu states. Picking one of those three sets the owner's
 * voice request flag before moving on, and anything else leaves for the Town scene through
 * GoToCommon. It also opens the global UI and sets the scene info with the home icon; the build
 * states don't open the global UI again.
 */
using UnityEngine;

using Star.UI.Global;
using Star.UI.Shop;

namespace Star
{
	// ベース店内画面
	public class ShopState_Top : ShopState
	{
		private enum eStep
        {
            None = -1,

            First = 0,
            LoadWait,

            PlayIn,

            Main, 

            UnloadChildSceneWait,
        }


		ShopTopUI m_UI;
        ShopState_Top.eStep m_Step = ShopState_Top.eStep.None;
        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.ShopTopUI;
		public ShopState_Top(ShopMain owner) : base(owner) {}
		
		public override int GetStateID()
        {
            return (int)eMainState.Top;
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
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID)){
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);
						m_Step = eStep.PlayIn;
					}
					break;

                case eStep.PlayIn:
                {
                    bool isSetupAndPlayUI = this.SetupAndPlayUI();
                    // A missing UI leaves the step at PlayIn, so setup retries on the next update.
                    if (!isSetupAndPlayUI) break;
					m_Step = eStep.Main;
				}
			   break;

				case eStep.Main:
				if (m_UI.IsMenuEnd()) {
						// A global shortcut wins over the pressed button. The default branch
						// covers any other button and sends the player to Town.
						if(SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut){
							m_NextState = (int)eMainState.GoToCommon;
						}else{
							switch(m_UI.SelectButton) {
								case ShopTopUI.eMainButton.Trade:
									m_NextState = (int)eMainState.Trade;
									// The build top state plays its entry voice when this flag is
									// set and then clears it.
									m_Owner.IsRequestVocie = true;
									break;
								case ShopTopUI.eMainButton.Weapon:
									m_NextState = (int)eMainState.WeaponTop;
									m_Owner.IsRequestVocie = true;
									break;
								case ShopTopUI.eMainButton.Build:
									m_NextState = (int)eMainState.BuildTop;
									m_Owner.IsRequestVocie = true;
									break;
								default:
									m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Town;
									m_NextState = (int)eMainState.GoToCommon;
									break;
							}
						}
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
			m_UI = UIUtility.GetMenuComponent<ShopTopUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
            if (m_UI == null){
                return false;
            }
                
			m_UI.Setup();
            m_UI.OnClickMainButton += OnClickButton;
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Home, eSceneInfo.Shop);
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);


            m_UI.PlayIn();

            return true;
        }

        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
			// Pressing the Shop shortcut while already here only resets the shortcut selection, so
			// the menu stays open and no transition starts. Any other back press runs the base
			// handling and plays the menu out.
			if(isCallFromShortCut && SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SelectedShortCutButton == Star.UI.Global.GlobalUI.eShortCutButton.Shop) {
				// ショートカットの復帰ボタン
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.ResetSelectedShortCut();
			}else{
				base.OnClickBackButton(isCallFromShortCut);
				GoToMenuEnd();
			}
        }

		/// <summary>
		/// ボタンが押された時に呼び出されるコールバック
		/// </summary>
		private void OnClickButton()
        {
            GoToMenuEnd();
        }
		/// <summary>
		/// 普通に画面遷移を始める
		/// </summary>
		private void GoToMenuEnd()
        {
			// Closes the scene info along with the menu; the build top state sets its own when it
			// plays in.
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
            m_UI.PlayOut();
        }
	}
}
