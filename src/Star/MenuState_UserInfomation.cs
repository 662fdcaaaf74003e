/*
 * Shows the user information screen, where the player name and comment can be edited.
 * OnStateUpdate loads the child scene, sets up the UI and, in Main, waits for the menu to end,
 * then returns SHORT_CUT_JUMP or MAIN after unloading. The back button ends the menu at once
 * unless the UI marks the data dirty; in that case SendPlayerNameSet sends the new name and
 * comment first. On SUCCESS, OnResponsePlayerRequest copies the values into local user data and
 * ends the menu; on any other result it shows an error and the screen stays open.
 */
using UnityEngine;
using Galvitia;
using WWWTypes;

using Json = Galvitia.GalvitiaUtility.JsonUtility;

namespace Star
{
	public class MenuState_UserInfomation : MenuState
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
		
		private Star.UI.Menu.MenuUserInfomationUI m_UI = null;
		
		private eStep m_Step = eStep.None;
		
		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.MenuUserInfomationUI;
		
		public MenuState_UserInfomation( MenuMain owner ) : base( owner )
		{

		}
		
		public override int GetStateID()
		{
			return (int)(STATE.USER_INFOMATION);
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
					// frames.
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
						// A shortcut chosen in the global UI wins; otherwise the screen returns to
						// MAIN.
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
			m_UI = UIUtility.GetMenuComponent<Star.UI.Menu.MenuUserInfomationUI>( SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName );
			if( m_UI == null)
			{
				return false;
			}
			m_UI.Setup();

			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.UserData);
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack( this.OnClickBackButton );

			m_UI.PlayIn();
			
			return true;
		}
		
		protected override void OnClickBackButton( bool isCallFromShortCut )
		{
			base.OnClickBackButton( isCallFromShortCut );
			// With unsaved edits, the menu ends only after the server accepts them; without edits,
			// it ends at once.
			if( m_UI.m_IsDirtyUserData == true)
			{
				SendPlayerNameSet();
			}
			else
			{
				GoToMenuEnd();
			}
		}

		private void OnClickButton()
		{

		}
		
		/// <summary>
		/// The scene info is closed here rather than in OnClickBackButton, so both the direct path
		/// and the success path close it.
		/// </summary>
		private void GoToMenuEnd()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
			m_UI.PlayOut();
		}

		private void SendPlayerNameSet()
		{
            // The request is built from the name and comment as they are in the input at the time
            // of the press.
            var wwwParam = global::PlayerRequest.Set(new global::PlayerRequestTypes.Set
            {
                name = m_UI.GetInputUserName(),
				comment = m_UI.GetInputCommentName(),
            }, OnResponsePlayerRequest);
            NetworkQueueManager.Request(wwwParam);
			// The connecting icon is opened after the request is queued.
			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
		}
		
		public void OnResponsePlayerRequest (MeigewwwParam wwwParam)
		{
            PlayerResponseTypes.Set response = global::PlayerResponse.Set(wwwParam, ResponseCommon.DialogType.None, null);
            // A null response stops the handler with no UI change, so the screen stays open.
            if (response == null)
            {
                return;
            }

            ResultCode result = response.GetResult();
			switch( result )
			{
				case ResultCode.SUCCESS:
				{
					// Local user data changes only after SUCCESS, and the values are read from the
					// input again when the response arrives.
					SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Name = m_UI.GetInputUserName();
					SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Comment = m_UI.GetInputCommentName();
					GoToMenuEnd();
				}
				break;
				case ResultCode.NG_WORD:
				{
					// The UI is refreshed and the NG-word error is shown with the result message;
					// the menu stays open, so the user can edit and press back again.
					m_UI.Refresh();
					APIUtility.ShowErrorWindowOk (SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.NgWordError),result.ToMessageString (), null);
				}
				break;
				default:
				{
					// Any other result shows the result message and leaves the screen open, with
					// the local user data unchanged.
					APIUtility.ShowErrorWindowOk (result.ToMessageString (), null);
				}
				break;
			}
			return;
		}

	}
}
