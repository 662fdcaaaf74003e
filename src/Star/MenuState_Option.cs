/*
 * Shows the option menu through the shared load, activate, setup, main and unload steps, one per
 * OnStateUpdate call. Setup opens the global UI and plays the option UI in. OnClickBackButton runs
 * the base handler, closes the scene info header and starts the UI's play-out. The Main step then
 * returns 1, or 2147483646 if a shortcut was selected, once the child scene has unloaded.
 */
using UnityEngine;

using Star.UI.Menu;
using Star.UI.Global;
namespace Star
{
	public class MenuState_Option : MenuState
	{
        //========================================
        // プロトタイプ.
        //========================================
        private MenuOptionUI m_UI = null;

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
        public MenuState_Option( MenuMain owner ) : base(owner) {
            
        }
        public override int GetStateID()
        {
            // Distinct from the other menu states' IDs: 4, 7, 12, 13 and 14.
            return 6;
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
            // Only clears the reference; the scene is unloaded in UnloadChildSceneWait.
            m_UI = null;
        }

        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.MenuOptionUI;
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
						// A false result leaves the step at PlayIn, so setup is tried again next
						// frame.
						bool isSucceedSetupAndPlayUI = SetupAndPlayUI();
						if( isSucceedSetupAndPlayUI == false)
						{
							break;
						}
						m_Step = eStep.Main;
					}
                    break;
                case eStep.Main:
                    if( m_UI.IsMenuEnd() == true )
                    {
                        if( SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut )
                        {
                            m_NextState = 2147483646;
                        }
                        else
                        {
                            // Like the notification state, a normal exit goes to state 1 rather
                            // than the library's 4.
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
			m_UI = UIUtility.GetMenuComponent<MenuOptionUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
            if( m_UI == null )
			{
				return false;
			}
            // No event is subscribed here and no scene info header or back callback is set.
            m_UI.Setup();

            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
            m_UI.PlayIn();
            return true;
        }

		protected override void OnClickBackButton( bool isCallFromShortCut )
		{
			// The same steps run for shortcut and non-shortcut presses: base handler, close
			// header, play out. The next state is chosen later in the Main step.
			base.OnClickBackButton( isCallFromShortCut );
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
			GoToMenuEnd();
		}

        private void OnClickButton()
        {
            
        }

        private void GoToMenuEnd()
        {
            // Starting play-out is all this does; OnStateUpdate reacts once IsMenuEnd turns true.
            m_UI.PlayOut();
        }
    }
}
