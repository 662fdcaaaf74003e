/*
 * Shows the library title or word page, in the mode MenuState_Library stored in
 * m_Owner.LibraryStartMode before switching here. It uses the shared load, activate, setup, main
 * and unload steps, one per OnStateUpdate call. SetupAndPlayUI passes that mode to the UI and
 * picks the matching header. The back button closes the header and starts the play-out. The Main
 * step then returns 4, the library top menu, or 2147483646 when a shortcut was selected.
 */
using UnityEngine;
using Star.UI.Menu;
using Star.UI.Global;

namespace Star
{
	public class MenuState_LibraryTitle : MenuState
	{
        //========================================
        // プロトタイプ.
        //========================================
        private MenuLibraryWordUI m_UI = null;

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
        public MenuState_LibraryTitle( MenuMain owner ) : base(owner) {
            
        }
        public override int GetStateID()
        {
            // 12 is the next state MenuState_Library picks for both its TitleExp and Word buttons.
            return 12;
        }

        public override void OnStateEnter()
        {
            // Each entry restarts at First, so the mode is re-read on every visit.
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

        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.MenuLibraryWordUI;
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
                    if(m_UI.IsMenuEnd() == true)
                    {
                        if( SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut )
                        {
                            m_NextState = 2147483646;
                        }
                        else
                        {
                            // 4 is the ID of MenuState_Library, so a normal exit goes back to the
                            // library top menu.
                            m_NextState = 4;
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
			m_UI = UIUtility.GetMenuComponent<MenuLibraryWordUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
            if( m_UI == null )
			{
				return false;
			}
            // LibraryStartMode must already be set by the state that switched here; it is read
            // once per entry, when setup succeeds.
            m_UI.Setup(m_Owner.LibraryStartMode);
            
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();

            // Example: after the TitleExp button the mode is ContentTitle and the header shows
            // LibraryTitle; after the Word button it is Word and the header shows LibraryWord.
            if(m_Owner.LibraryStartMode == MenuLibraryWordUI.eMode.ContentTitle)
            {
                SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.LibraryTitle);
            }
            else
            {
                SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.LibraryWord);
            }
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
            m_UI.PlayIn();
            return true;
        }

        protected override void OnClickBackButton(bool isCallFromShortCut)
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
            m_UI.PlayOut();
        }
    }
}
