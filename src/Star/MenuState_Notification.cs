/*
 * Shows the notification settings through the shared load, activate, setup, main and unload steps,
 * one per OnStateUpdate call. The decide button and the back button follow the same rule. If
 * NotificationCtrl reports unsaved changes, they send Request_SetPushNotification and end the menu
 * only from its response callback. Otherwise they end the menu at once. When the menu ends,
 * OnStateUpdate returns 1, or 2147483646 if a shortcut was selected.
 */
using UnityEngine;
using Star.UI.Menu;
using Star.UI.Global;

namespace Star
{
	public class MenuState_Notification : MenuState
	{
        //========================================
        // プロトタイプ.
        //========================================
        private MenuNotificationUI m_UI = null;

        //========================================
        // 実装.
        //========================================
        /// <summary>
        /// ゲームステート用定数.
        /// </summary>
        private enum eStep : int
        {
            None = -1,
            First = 0,
            LoadWait,
            PlayIn,
            Main,
            UnloadChildSceneWait,
        }

        private eStep m_Step = eStep.None;
        public MenuState_Notification( MenuMain owner ) : base(owner) {
            
        }
        public override int GetStateID()
        {
            // Distinct from the other menu states' IDs: 4, 6, 12, 13 and 14.
            return 7;
        }

        public override void OnStateEnter()
        {
            // Each entry restarts at First, so the child scene is loaded fresh every visit.
            m_Step = eStep.First;
        }

        public override void OnStateExit()
        {
        }

        public override void OnDispose()
        {
            m_UI = null;
        }

        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.MenuNotificationUI;
        public override int OnStateUpdate()
        {
            switch (m_Step)
            {
                case eStep.First:
                    SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID, true);
                    m_Step = eStep.LoadWait;
                    break;
                case eStep.LoadWait:
                    if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID) == true)
                    {
                        SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);
                        m_Step = eStep.PlayIn;
                    }
                    break;
                case eStep.PlayIn:
                    {
						bool isSucceedSetupAndPlayUI = SetupAndPlayUI();
						// A false result leaves the step at PlayIn, so setup is tried again next
						// frame.
						if( isSucceedSetupAndPlayUI == false)
						{
							break;
						}
						m_Step = eStep.Main;
					}
                    break;
                case eStep.Main:
                    if(m_UI.IsMenuEnd() == true)
                    {
                        if( SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut )
                        {
                            m_NextState = 2147483646;
                        }
                        else
                        {
                            // Unlike the library sub-states, a normal exit goes to state 1 rather
                            // than 4.
                            m_NextState = 1;
                        }
                        // UI終了.
                        SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ChildSceneID);
                        m_Step = eStep.UnloadChildSceneWait;
                    }
                    break;
                case eStep.UnloadChildSceneWait:
                    if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(m_ChildSceneID) == true)
                    {
                        m_Step = eStep.None;
                        // The chosen state is returned only after the unload completes.
                        return m_NextState;
                    }
                    break;
            }

            return -1;
        }

        public bool SetupAndPlayUI()
        {
			m_UI = UIUtility.GetMenuComponent<MenuNotificationUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
            if( m_UI == null )
			{
				return false;
			}
            m_UI.Setup();
            // The decide handler is subscribed once per entry, since a successful setup moves the
            // step on to Main.
            m_UI.OnClickDecideButton += OnClickDecideButton;

            // No scene info header or back-button callback is set here, unlike the library states;
            // GoToMenuEnd still closes the header.
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();

            m_UI.PlayIn();
            return true;
        }

        /// <summary>
        /// メニューでの戻るボタン.
        /// </summary>
        protected override void OnClickBackButton( bool isCallFromShortCut )
        {
            // The base handler runs before the dirty check, so it runs even when play-out is held
            // until a response arrives.
            base.OnClickBackButton( isCallFromShortCut );
            
            // Settings are sent only when changed. While the request is pending the UI stays in
            // Main, and IsMenuEnd is checked every frame.
            if (SingletonMonoBehaviour<GameSystem>.Inst.NotificationCtrl.IsDirty())
            {
				SingletonMonoBehaviour<GameSystem>.Inst.NotificationCtrl.Request_SetPushNotification(OnResponse_SetPushNotification);
			}
            else
            {
				GoToMenuEnd();
			}
		}

        private void OnClickDecideButton()
        {
            // Same rule as the back button: dirty settings go out first, and play-out follows the
            // response.
            if (SingletonMonoBehaviour<GameSystem>.Inst.NotificationCtrl.IsDirty())
            {
				SingletonMonoBehaviour<GameSystem>.Inst.NotificationCtrl.Request_SetPushNotification(OnResponse_SetPushNotification);
			}
            else
            {
				GoToMenuEnd();
			}
		}

        private void OnResponse_SetPushNotification()
        {
			// The only path from a send to the menu end; the response arrives asynchronously.
			GoToMenuEnd();
		}

        private void GoToMenuEnd()
        {
            // Closes the header and starts the UI's play-out; the Main step then picks the next
            // state.
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
            m_UI.PlayOut();
        }
    }
}
