/*
 * Shows the support menu, using the same cycle of load, setup, Main and unload that OnStateUpdate
 * drives. SetupAndPlayUI hooks both the global back button and a purchase-history button on the
 * UI; both play the UI out. The purchase-history button also sets m_IsOnClickPurchaseHistory,
 * which Main reads when the menu ends to choose between PURCHASE_HISTORY and MAIN. The chosen
 * state is returned only after the child scene has unloaded.
 */
using UnityEngine;
using Galvitia;
using WWWTypes;

namespace Star
{
	public class MenuState_Support : MenuState
	{
		private enum eStep
		{
			None = -1,
			First = 0,
			LoadWait,
			PlayIn,
			Main,
			UnloadChildSceneWait,
		};
		
		private Star.UI.Menu.MenuSupportUI m_UI = null;
		
		private eStep m_Step = eStep.None;
		
		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.MenuSupportUI;
		
		/// <summary>
		/// Set by OnClickPurchaseHistory and reset in every SetupAndPlayUI, so it reflects only
		/// presses made since the UI was last shown.
		/// </summary>
		private bool m_IsOnClickPurchaseHistory = false;

		public MenuState_Support( MenuMain owner ) : base( owner )
		{

		}
		
		public override int GetStateID()
		{
			return (int)(STATE.SUPPORT);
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
						m_Step = eStep.PlayIn;
					}
				}
				break;
				
				case eStep.PlayIn:
				{
					// A false result leaves the step at PlayIn, so setup is retried on later
					// frames until the UI is found.
					bool bRet = this.SetupAndPlayUI();
					if( bRet == false )
					{
						break;
					}
					
					m_Step = eStep.Main;
				}
				break;
				
				case eStep.Main:
				{
					if( m_UI.IsMenuEnd() == true )
					{
						// Precedence is shortcut, then purchase history, then MAIN; for example,
						// with a shortcut selected and the flag set, the result is still
						// SHORT_CUT_JUMP.
						if( SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut == true)
						{
							m_NextState = (int)STATE.SHORT_CUT_JUMP;
						}
						else if (m_IsOnClickPurchaseHistory == true)
						{
							m_NextState = (int)(STATE.PURCHASE_HISTORY);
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
						// Setting None first means m_NextState is returned only once.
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
			m_UI = UIUtility.GetMenuComponent<Star.UI.Menu.MenuSupportUI>( SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName );
			if( m_UI == null)
			{
				return false;
			}
			
			m_UI.Setup();

			// Cleared on each setup, so a press left over from an earlier showing cannot redirect
			// this one.
			m_IsOnClickPurchaseHistory = false;

			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.Support);
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(this.OnClickBackButton);
			
			// Assigned with =, so any handler set earlier is replaced, not added to.
			m_UI.m_OnClickPurchaseHistory = this.OnClickPurchaseHistory;

			m_UI.PlayIn();
			
			return true;
		}
		
		protected override void OnClickBackButton( bool isCallFromShortCut )
		{
			// The base handler runs first, then the scene info is closed, then the UI plays out.
			base.OnClickBackButton( isCallFromShortCut );
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
			GoToMenuEnd();
		}

		private void OnClickButton()
		{

		}
		
		/// <summary>
		/// Does what the back button does, but without calling the base OnClickBackButton; Main
		/// reads the flag the next time it finds the menu has ended.
		/// </summary>
		protected void OnClickPurchaseHistory()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
			GoToMenuEnd();
			
			m_IsOnClickPurchaseHistory = true;
		}
		
		private void GoToMenuEnd()
		{
			m_UI.PlayOut();
		}
	}
}
