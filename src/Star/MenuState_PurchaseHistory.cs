/*
 * Shows the purchase history screen. OnStateUpdate loads and activates the child scene, requests
 * the purchase log, and waits in RequestWait until OnResponse moves the step to PlayIn. Setup then
 * shows the UI and hooks the global back button. The back button plays the UI out; Main sees the
 * menu end, picks the next state, unloads the scene and returns that state once the unload
 * completes.
 */
using UnityEngine;
using Galvitia;
using WWWTypes;

using Json = Galvitia.GalvitiaUtility.JsonUtility;

namespace Star
{
	public class MenuState_PurchaseHistory : MenuState
	{
		private enum eStep
		{
			None = -1,
			First = 0,
			LoadWait,
			RequestWait,
			PlayIn,
			Main,
			UnloadChildSceneWait,
		};
		
		private Star.UI.Menu.MenuPurchaseHistoryUI m_UI = null;
		
		/// <summary>
		/// After the unload completes, the step is set back to None and OnStateUpdate does nothing
		/// more.
		/// </summary>
		private eStep m_Step = eStep.None;
		
		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.MenuPurchaseHistory;
		
		public MenuState_PurchaseHistory( MenuMain owner ) : base( owner )
		{

		}
		
		public override int GetStateID()
		{
			return (int)(STATE.NOTIFICATION);
		}
		
		public override void OnStateEnter()
		{
			m_Step = eStep.First;
		}
		public override void OnStateExit() { }
		
		public override void OnDispose() 
		{
			m_UI				= null;
		}
		
		public override int OnStateUpdate()
		{
			switch( m_Step )
			{
				case eStep.First:
				{
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync( m_ChildSceneID, true );
					m_Step = eStep.LoadWait;
				}
				break;

				case eStep.LoadWait:
				{
					if( SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene( m_ChildSceneID ) == true )
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene( m_ChildSceneID );
						// The step is set before the request, so if OnResponse runs during the
						// call, its PlayIn is not overwritten.
						m_Step = eStep.RequestWait;

						// RequestWait has no case in OnStateUpdate; only OnResponse moves the step
						// on.
						SingletonMonoBehaviour<GameSystem>.Inst.StoreMng.Request_PurchaseLog( this.OnResponse );
					}
				}
				break;
				
				case eStep.PlayIn:
				{
					bool bRet = this.SetupAndPlayUI();
					// A missing UI leaves the step at PlayIn, and setup is retried on the next
					// frame.
					if( bRet == false )
					{
						break;
					}
					
					m_Step = eStep.Main;
				}
				break;
				
				case eStep.Main:
				{
					// A shortcut chosen in the global UI wins; otherwise the screen returns to
					// MAIN.
					if( m_UI.IsMenuEnd() == true )
					{
						if( SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut == true)
						{
							m_NextState = (int)STATE.SHORT_CUT_JUMP;
						}
						else
						{
							m_NextState = (int)(STATE.MAIN);
						}
						SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync( m_ChildSceneID );
						m_Step = eStep.UnloadChildSceneWait;	
					}
				}
				break;
				
				case eStep.UnloadChildSceneWait:
				{
					if( SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene( m_ChildSceneID ) == true )
					{
						// Setting None first keeps later frames from returning m_NextState again.
						m_Step = eStep.None;
						return m_NextState;
					}
				}
				break;
			}
			
			return -1;
		}
		
		public bool SetupAndPlayUI()
		{
			m_UI = UIUtility.GetMenuComponent<Star.UI.Menu.MenuPurchaseHistoryUI>( SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName );
			if( m_UI == null)
			{
				return false;
			}
			m_UI.Setup();

			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.PurchaseHistory);
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack( this.OnClickBackButton );

			m_UI.PlayIn();
			
			return true;
		}
		
		protected override void OnClickBackButton( bool isCallFromShortCut )
		{
			// The base handler runs first, then the scene info is closed, then GoToMenuEnd plays
			// the UI out so Main can detect the menu end.
			base.OnClickBackButton( isCallFromShortCut );
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
			GoToMenuEnd();
		}

		private void OnClickButton()
		{

		}
		
		private void GoToMenuEnd()
		{
			m_UI.PlayOut();
		}

		/// <summary>
		/// No result is passed in, so the step moves to PlayIn whenever this is called.
		/// </summary>
		private void OnResponse()
		{
			m_Step = eStep.PlayIn;
		}
	}
}
