/*
 * Runs the menu screen for moving player data to another device as a step machine that advances
 * once per frame. OnStateUpdate loads and activates a child scene, finds the main UI and a
 * separate selection window, and then waits in MainSelect while button callbacks registered in
 * SetupAndPlayUI change the step through ChangeStep. ChangeStep does each step's one-time entry
 * work, such as opening dialogs, starting the account link or closing windows, while OnStateUpdate
 * polls for the conditions that end a step. The account-link path and the ID-and-password path
 * both return to PlayIn, which reopens the selection window already found; leaving goes through
 * Close or a shortcut, unloads the child scene and returns m_NextState.
 */
using UnityEngine;
using Galvitia;
using WWWTypes;
using System;

namespace Star
{
	public class MenuState_PlayerMoveConfiguration : MenuState
	{
		/// <summary>
		/// When the step is None, OnStateUpdate does nothing. MainSelect, AccountLinkNotifyDialog
		/// and AccountLinkEndDialog have no per-frame work and are left only through callbacks.
		/// </summary>
		private enum eStep
		{
			None = -1,
			First = 0,
			LoadWait,
			PlayIn,
			PlayInWait,
			MainSelect,
			AccountLinkNotifyDialog,
			AccountLinkWait,
			AccountLinkEndDialog,
			MainIDAndPass,
			UnloadChildSceneWait,
			Close,
		};

		/// <summary>
		/// Main UI found in the child scene. It stays set across returns to PlayIn, and together
		/// with m_DataInheritenceSelectWindow it tells SetupAndPlayUI whether setup has already
		/// run.
		/// </summary>
		private Star.UI.Menu.MenuPlayerMoveConfigurationUI m_UI = null;

		/// <summary>
		/// Window holding the platform-link, ID-and-password and close buttons; its open and close
		/// animations gate PlayInWait and Close.
		/// </summary>
		private Star.UI.DataInheritenceSelectContnt m_DataInheritenceSelectWindow = null;
		
		private eStep m_Step = eStep.None;
		
		/// <summary>
		/// The same id is used for loading, activation, the scene-name lookup in SetupAndPlayUI and
		/// unloading, so all of them act on one scene.
		/// </summary>
		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.MenuPlayerMoveConfiguration;
		
		public MenuState_PlayerMoveConfiguration( MenuMain owner ) : base( owner )
		{

		}
		
		public override int GetStateID()
		{
			return (int)(STATE.PLAYER_MOVE_CONFIGURATION);
		}
		
		public override void OnStateEnter()
		{
			// Only the step is reset here; the load starts on the next OnStateUpdate, and m_UI and
			// the selection window are not cleared.
			m_Step = eStep.First;
		}
		public override void OnStateExit() { }
		
		public override void OnDispose() 
		{
			m_UI				= null;
			m_DataInheritenceSelectWindow = null;
		}
		
		/// <summary>
		/// Returns -1 on every frame while the screen is running, and returns m_NextState only once
		/// the child scene has finished unloading.
		/// </summary>
		public override int OnStateUpdate()
		{
			switch( m_Step )
			{
				case eStep.First:
				{
					// The step moves straight to LoadWait, so the load request is issued only
					// once.
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync( m_ChildSceneID, true );
					m_Step = eStep.LoadWait;
				}
				break;

				case eStep.LoadWait:
				{
					if( SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene( m_ChildSceneID ) == true )
					{
						// Activation waits until the load is complete, because PlayIn looks up
						// components inside this scene.
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene( m_ChildSceneID );
						m_Step = eStep.PlayIn;
					}
				}
				break;
				
				case eStep.PlayIn:
				{
					// A false result leaves the step at PlayIn, so setup is retried on later
					// frames until both the UI and the selection window are found.
					bool bRet = this.SetupAndPlayUI();
					if( bRet == false )
					{
						break;
					}
					
					this.ChangeStep( eStep.PlayInWait );
				}
				break;
				
				case eStep.PlayInWait:
				{
					// Buttons are accepted only after the open animation ends, because every
					// button callback ignores presses unless the step is MainSelect.
					if (m_DataInheritenceSelectWindow.IsPlayingAnim () == false) {
						this.ChangeStep (eStep.MainSelect);
					}
				}
				break;
				
				// Nothing is polled here; OnClickALButtonPlatform, OnClickALButtonUseIDAndPassword
				// or OnClickCloseButton moves the step on.
				case eStep.MainSelect:
				{
				}
				break;
					
				// Waits for the yes/no dialog to call OnClickNotifyConfirm.
				case eStep.AccountLinkNotifyDialog:
				{
				}
				break;
				
				case eStep.AccountLinkWait:
				{
					// AccountLinker reports Access while the link is still in progress. Any other
					// result ends the wait.
					if (AccountLinker.GetState() != AccountLinker.eResult.Access)
					{
						// The entry work of AccountLinkEndDialog reads the final result once and
						// chooses which dialog to show.
						this.ChangeStep(eStep.AccountLinkEndDialog);
					}
				}
				break;
				// Idle until a result dialog callback sends the step back to PlayIn.
				case eStep.AccountLinkEndDialog:
				{
				}
				break;
				case eStep.MainIDAndPass:
				{
					// Polled every frame until m_UI reports that its menu has ended, for example
					// after OnClickBackButton plays it out.
					if(m_UI.IsMenuEnd() == true)
					{
						// Only the shortcut branch leaves this true, so only a shortcut unloads
						// the child scene from this step.
						bool isSetChildSceneUnload = true;

						if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut == true) {
							m_NextState = (int)STATE.SHORT_CUT_JUMP;
						} else {
							// If the password window was decided, the step stays at MainIDAndPass;
							// any other ending goes back to PlayIn, which reopens the selection
							// window.
							if (m_UI.GetActiveWindowType () == Star.UI.Menu.MenuPlayerMoveConfigurationUI.eWindowType.InputPassword && m_UI.IsDecided () == true) {
								isSetChildSceneUnload = false;
							} else {
								ChangeStep (eStep.PlayIn);
								isSetChildSceneUnload = false;
							}
						}

						if (isSetChildSceneUnload == true) {
							SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync (m_ChildSceneID);
							m_Step = eStep.UnloadChildSceneWait;
						}
					}
				}
				break;
				
				// Entered from OnClickCloseButton or after a ComError link result; the unload
				// starts only after the selection window's close animation finishes.
				case eStep.Close:
				{
					if (m_DataInheritenceSelectWindow.IsPlayingAnim () == false) {
						SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync (m_ChildSceneID);
						this.ChangeStep (eStep.UnloadChildSceneWait);
					}
				}
				break;
				
				case eStep.UnloadChildSceneWait:
				{
					if( SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene( m_ChildSceneID ) == true )
					{
						// Setting None first keeps later frames from returning m_NextState a
						// second time.
						m_Step = eStep.None;
						return m_NextState;
					}
				}
				break;
			}
			
			return -1;
		}

		/// <summary>
		/// Stores the new step and then does that step's one-time entry work. Entry work can call
		/// ChangeStep again, as the ComError result does.
		/// </summary>
		private void ChangeStep( eStep step)
		{
			m_Step = step;
			switch( m_Step )
			{
				case eStep.First:
				{
				}
				break;
					
				case eStep.LoadWait:
				{
				}
				break;
				
				case eStep.PlayIn:
				{
				}
				break;
				
				case eStep.PlayInWait:
				{
				}
				break;
				
				case eStep.MainSelect:
				{
				}
				break;
					
				
				case eStep.AccountLinkNotifyDialog:
				{
					// OnClickNotifyConfirm receives the index of the chosen button.
					SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(Star.UI.CommonMessageWindow.eType.YES_NO, 
					                                                          eText_MessageDB.PlayerMoveSettingConfirm, 
					                                                          eText_MessageDB.PlayerMoveSettingConfirm_Android, 
					                                                          this.OnClickNotifyConfirm);
				}
				break;
					
				case eStep.AccountLinkWait:
				{
					// The connecting icon stays open through AccountLinkWait and is closed on
					// entry to AccountLinkEndDialog.
					SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
					AccountLinker.CheckCreate();
					// After this, AccountLinkWait polls GetState on every frame until it stops
					// reporting Access.
					AccountLinker.SetAcountLinkData();
				}
				break;
					
				case eStep.AccountLinkEndDialog:
				{
					switch (AccountLinker.GetState()) {
						case AccountLinker.eResult.Success:
						{
							SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(Star.UI.CommonMessageWindow.eType.OK, 
							                                                          eText_MessageDB.PlayerMoveSettingResultSuccess, 
							                                                          this.OnClickResultSuccessConfirm);
						}
						break;
						
						case AccountLinker.eResult.LogInError:
						{
							// The error window's callback takes no index, so
							// OnClickResultErrorConfirm has no parameter, unlike the success
							// callback.
							APIUtility.ShowErrorWindowOk (SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage (eText_MessageDB.PlayerMoveSettingResultError_Android), this.OnClickResultErrorConfirm);
						}
						break;
						
						case AccountLinker.eResult.ComError:
						{
							// No dialog is shown for this result; the nested ChangeStep goes
							// straight to closing the selection window.
							ChangeStep (eStep.Close);
						}
						break;
					}
					
					// Placed after the switch, so it runs for every result, including after the
					// nested ChangeStep(Close) has returned.
					SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Close();
				}
				break;
				
				case eStep.MainIDAndPass:
				{
					// Replaces the selection window with the main UI, which SetupAndPlayUI left
					// set to open on the password-input window.
					m_DataInheritenceSelectWindow.Close();
					m_UI.PlayIn();
				}
				break;
				
				case eStep.UnloadChildSceneWait:
				{
				}
				break;
				
				case eStep.Close:
				{
					m_DataInheritenceSelectWindow.Close ();
				}
				break;
			}
		}

		/// <summary>
		/// Returns false when either the main UI or the selection window cannot be found; on
		/// success it opens the selection window.
		/// </summary>
		public bool SetupAndPlayUI()
		{
			// When PlayIn runs again, both references are already set, so only the window is
			// reopened and the handlers below are not added a second time.
			if (m_UI != null && m_DataInheritenceSelectWindow != null) {
				m_DataInheritenceSelectWindow.Open ();
				return true;
			}

			m_UI = UIUtility.GetMenuComponent<Star.UI.Menu.MenuPlayerMoveConfigurationUI>( SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName );
			if(m_UI == null)
			{
				return false;
			}

			Star.UI.DataInheritenceSelectContnt[] select_window;
			// Searches all loaded objects of this type and keeps the first one whose name contains
			// "SelectWindow"; the array is checked for null before the loop.
			select_window = UnityEngine.Object.FindObjectsOfType (typeof(Star.UI.DataInheritenceSelectContnt)) as Star.UI.DataInheritenceSelectContnt[];
			if (select_window != null) {
				for(int i = 0;i < select_window.Length;++i)
				{
					if (select_window [i].name.Contains ("SelectWindow")) {
						m_DataInheritenceSelectWindow = select_window [i];
						break;
					}
				}
			}

			// 見つからなければ即抜けで次へ
			if (m_DataInheritenceSelectWindow == null) {
				// Both references are left null on failure, so the next retry starts again from
				// the UI lookup.
				m_UI = null;
				return false;
			}

			m_UI.Setup ();
			// These use +=, so registering them only on first setup keeps each handler from being
			// added more than once.
			m_UI.m_OnClickInputPasswordDecideButton += this.OnClickInputPasswordDecideButton;
			m_UI.m_OnClickPlayerMoveDataCloseButton += this.OnClickPlayerMoveDataCloseButton;
			// Only sets the window the main UI will open; the UI plays in later, when
			// MainIDAndPass is entered.
			m_UI.SetOpenWindowType (global::Star.UI.Menu.MenuPlayerMoveConfigurationUI.eWindowType.InputPassword);
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack( this.OnClickBackButton );

			m_DataInheritenceSelectWindow.Setup(true);
			// The three callbacks handle the platform-link, ID-and-password and close buttons, in
			// that order.
			m_DataInheritenceSelectWindow.SetCallback (this.OnClickALButtonPlatform, this.OnClickALButtonUseIDAndPassword, this.OnClickCloseButton);

			m_DataInheritenceSelectWindow.Open ();
			return true;
		}

		protected override void OnClickBackButton( bool isCallFromShortCut )
		{
			base.OnClickBackButton( isCallFromShortCut );

			// Only plays the UI out; MainIDAndPass is the only step that polls IsMenuEnd, so in
			// other steps this does not change the step.
			GoToMenuEnd ();
		}

		private void OnClickButton()
		{
		}
		
		private void GoToMenuEnd()
		{
			m_UI.PlayOut();
		}

		// 引継ぎコード入力
		private void OnClickInputPasswordDecideButton( string moveCodePassward )
		{
			// 送信する・・・
			SingletonMonoBehaviour<GameSystem>.Inst.LoginManager.Request_PlayerMoveGet( moveCodePassward,
			                                                                          this.OnResponse_PlayerMoveGet );
		}

		private void OnResponse_PlayerMoveGet( bool isError )
		{
			// An error response does nothing further here.
			if (isError == false) 
			{
				// ここで引継ぎデータへ飛ぶ
				m_UI.SetOpenWindowType (global::Star.UI.Menu.MenuPlayerMoveConfigurationUI.eWindowType.PlayerMoveData);
				// The window type is set before PlayIn, so the UI opens on the player-move data
				// view.
				m_UI.PlayIn ();

				// 引継ぎデータセット
				global::Star.LoginManager loginMgr = SingletonMonoBehaviour<GameSystem>.Inst.LoginManager;
				// The code, password and deadline are read from LoginManager after the request
				// completes.
				m_UI.SetInheritanceWindowIdPassword (loginMgr.MoveCode, 
				                                   loginMgr.MovePassward, 
				                                   loginMgr.MoveDeadLine);
			}
		}

		// 引継ぎコード情報から帰ってくる
		private void OnClickPlayerMoveDataCloseButton()
		{
			m_UI.PlayOut ();

			// Plays the UI out, then OnClickCloseButton moves to Close, since the step is still
			// MainIDAndPass here.
			this.OnClickCloseButton ();
		}

		public void OnClickALButtonPlatform()
		{
			// Presses are ignored outside MainSelect, including during the open animation in
			// PlayInWait.
			if( m_Step != eStep.MainSelect)
			{
				return;
			}
			// ダイアログ
			this.ChangeStep (eStep.AccountLinkNotifyDialog);
		}

		public void OnClickALButtonUseIDAndPassword()
		{
			if( m_Step != eStep.MainSelect)
			{
				return;
			}

			this.ChangeStep (eStep.MainIDAndPass);
		}

		public void OnClickCloseButton()
		{
			// MainIDAndPass is accepted as well, so the close button of the player-move data
			// window can end the screen.
			if( m_Step != eStep.MainSelect && 
				m_Step != eStep.MainIDAndPass)
			{
				return;
			}
			// ここでおわる
			this.ChangeStep (eStep.Close);
			// Set after ChangeStep; UnloadChildSceneWait returns this value once the unload
			// finishes.
			m_NextState = (int)(STATE.MAIN);
		}

		// 引継ぎ確認ダイアログ応答
		public void OnClickNotifyConfirm( int idx )
		{
			// Index 0 starts the account link; any other index returns to PlayIn and reopens the
			// selection window.
			if( idx == 0)
			{
				this.ChangeStep (eStep.AccountLinkWait);
			}
			else
			{
				this.ChangeStep (eStep.PlayIn);
			}
		}

		public void OnClickResultSuccessConfirm( int idx )
		{
			// The index is ignored; the OK dialog always returns to PlayIn.
			this.ChangeStep (eStep.PlayIn);
		}

		public void OnClickResultErrorConfirm()
		{
			this.ChangeStep (eStep.PlayIn);
		}
	}
}
