/*
 * Shows the menu top and turns the button the user picked into the next menu state. OnStateUpdate
 * loads and activates the child scene, sets up MenuTopUI with a Home-style back icon, and in Main
 * waits for the UI to end. A shortcut selected in the global UI wins; otherwise SelectButton is
 * mapped to a sub-menu state, or, for Title and any unlisted value, the owner's NextTransitSceneID
 * is set and SHORT_CUT_JUMP is returned to leave the menu for that scene. The back button is
 * ignored when it comes from the Menu shortcut, since that shortcut leads to this screen.
 */
using UnityEngine;
using Galvitia;
using WWWTypes;
using PlayerResponseTypes;
using DownloadClassificationTypes;
using PushNotificationTypes;

namespace Star
{
	public class MenuState_Top : MenuState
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
		
		private Star.UI.Menu.MenuTopUI m_UI = null;
		
		private eStep m_Step = eStep.None;
		
		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.MenuTopUI;
		
		public MenuState_Top( MenuMain owner ) : base( owner )
		{

		}
		
		public override int GetStateID()
		{
			return (int)(STATE.TOP);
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
					// A missing UI leaves the step at PlayIn, and setup is retried on the next
					// frame.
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
						// A shortcut chosen in the global UI takes precedence over any button
						// pressed on this screen.
						if( SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut == true)
						{
							m_NextState = (int)STATE.SHORT_CUT_JUMP;
						}
						else
						{
							// Each sub-menu button maps to its own state; for example, Friend
							// gives FRIEND. Title and any value not listed use the shortcut-jump
							// path with a target scene instead.
							switch( m_UI.SelectButton )
							{
								case Star.UI.Menu.MenuTopUI.eButton.UserInfomation:		m_NextState = (int)(STATE.USER_INFOMATION);	break;
								case Star.UI.Menu.MenuTopUI.eButton.Friend:				m_NextState = (int)(STATE.FRIEND);			break;
								case Star.UI.Menu.MenuTopUI.eButton.Library:			m_NextState = (int)(STATE.LIBRARY);			break;
								case Star.UI.Menu.MenuTopUI.eButton.Help:				m_NextState = (int)(STATE.HELP);			break;
								case Star.UI.Menu.MenuTopUI.eButton.Option:				m_NextState = (int)(STATE.OPTION);			break;
								case Star.UI.Menu.MenuTopUI.eButton.Notification:		m_NextState = (int)(STATE.NOTIFICATION);	break;
								case Star.UI.Menu.MenuTopUI.eButton.Purchase:			m_NextState = (int)(STATE.PURCHASE_HISTORY);	break;
								// The owner's target scene is set before SHORT_CUT_JUMP is chosen,
								// so the jump goes to Title; the default case does the same with
								// Town.
								case Star.UI.Menu.MenuTopUI.eButton.Title:				m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Title; m_NextState = (int)STATE.SHORT_CUT_JUMP;		break;
								case Star.UI.Menu.MenuTopUI.eButton.PlayerMoveConfiguration:	m_NextState = (int)(STATE.PLAYER_MOVE_CONFIGURATION);	break;
								default:	m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Town; m_NextState = (int)STATE.SHORT_CUT_JUMP;	break;
							}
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
			m_UI = UIUtility.GetMenuComponent<Star.UI.Menu.MenuTopUI>( SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName );
			if( m_UI == null)
			{
				return false;
			}
			
			m_UI.Setup();
			
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
			// Uses the Home icon, where the sub-menu screens use Back.
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo( Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Home, eSceneInfo.Menu );
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack( this.OnClickBackButton );

			m_UI.PlayIn();
			
			return true;
		}
		
		protected override void OnClickBackButton( bool isCallFromShortCut )
		{
			// When the Menu shortcut is pressed while this screen is showing, the selection is
			// reset and the UI stays open; the base handler is not called.
			if( isCallFromShortCut == true && SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SelectedShortCutButton == Star.UI.Global.GlobalUI.eShortCutButton.Menu)
			{
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.ResetSelectedShortCut();
				return;
			}
			// Any other back press runs the base handler, closes the scene info and plays the UI
			// out, so Main can pick the next state.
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
	}
}
