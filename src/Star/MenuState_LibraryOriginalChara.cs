/*
 * Shows the original character library page through the shared load, activate, setup, main and
 * unload steps, one per OnStateUpdate call. It does not play the NPC in. Once the menu ends, it
 * calls m_UI.Destroy before the unload. The back button's OnClickBackButton closes the header and
 * starts the UI's play-out. OnStateUpdate then returns 4, the library top menu, or 2147483646 when
 * a shortcut was selected.
 */
using UnityEngine;

using Star.UI.Menu;
using Star.UI.Global;

namespace Star
{
	public class MenuState_LibraryOriginalChara : MenuState
	{
        //========================================
        // プロトタイプ.
        //========================================
        private MenuLibraryOriginalCharaUI m_UI = null;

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
        public MenuState_LibraryOriginalChara( MenuMain owner ) : base(owner) {
            
        }
        public override int GetStateID()
        {
            // 14 is the next state MenuState_Library picks for its OriginalChara button.
            return 14;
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

        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.MenuLibraryOriginalCharaUI;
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
                        // The UI's Destroy runs before the unload starts; the state then keeps
                        // m_UI only until OnDispose.
                        m_UI.Destroy();
                        if(SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut)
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
			m_UI = UIUtility.GetMenuComponent<MenuLibraryOriginalCharaUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
            if( m_UI == null )
			{
				return false;
			}
            m_UI.Setup();

            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
            // The header uses CharacterDictionary with a Back icon, whatever IsMenuBackToHome
            // holds.
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.CharacterDictionary);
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
