/*
 * Runs the library top menu as a step machine that advances at most one step per OnStateUpdate
 * call. The steps load the child UI scene, activate it, set up the UI, wait for the menu to end
 * and unload the scene. Button and back-button callbacks only start the UI's play-out through
 * GoToMenuEnd. The Main step then sees IsMenuEnd and picks the next state from the shortcut flag,
 * the pressed button or IsMenuBackToHome. m_NextState is returned only once the unload completes,
 * and every other call returns -1.
 */
using UnityEngine;

using Star.UI.Global;
using Star.UI.Menu;
namespace Star
{
	public class MenuState_Library : MenuState
	{
        //========================================
        // プロトタイプ.
        //========================================
        private MenuLibraryUI m_UI = null;

        //========================================
        // 実装.
        //========================================
        /// <summary>
        /// ゲームステート用定数.
        /// </summary>
        private enum eStep : int
        {
            /// <summary>
            /// None is the idle step: OnStateUpdate does nothing in it and keeps returning -1 until
            /// OnStateEnter sets First again.
            /// </summary>
            None = -1,
            First = 0,
            LoadWait,
            PlayIn,
            Main,
            UnloadChildSceneWait,
        }

        private eStep m_Step = eStep.None;
        public MenuState_Library( MenuMain owner ) : base(owner) {
            
        }
        /// <summary>
        /// 4 is also the next state that MenuState_LibraryEvent, MenuState_LibraryOriginalChara and
        /// MenuState_LibraryTitle pick on a normal exit, so they all come back here.
        /// </summary>
        public override int GetStateID()
        {
            // 図鑑選択
            return 4;
        }

        public override void OnStateEnter()
        {
            // Starting at First on every entry means the child scene is loaded again each time
            // this state is entered.
            m_Step = eStep.First;
        }

        public override void OnStateExit()
        {
        }

        public override void OnDispose()
        {
            // Only drops the reference; the child scene itself is released by the
            // UnloadChildSceneWait path.
            m_UI = null;
        }

        /// <summary>
        /// The one child scene this state loads, polls, activates and unloads; SetupAndPlayUI also
        /// uses it as the key into CHILD_SCENE_INFOS to find the scene name.
        /// </summary>
        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.MenuLibraryUI;
        public override int OnStateUpdate()
        {
            switch (m_Step)
            {
                case eStep.First:
                    SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID, true);
                    m_Step = eStep.LoadWait;
                    break;
                case eStep.LoadWait:
                    // Activation waits until loading reports complete, so SetupAndPlayUI on a
                    // later frame can look for the UI component in that scene.
                    if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID) == true)
                    {
                        SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);
                        m_Step = eStep.PlayIn;
                    }
                    break;
                case eStep.PlayIn:
                    {
						// When the UI component is not found, the step stays PlayIn and setup is
						// retried on the next call; SetupAndPlayUI returns false before it
						// subscribes or opens anything, so retries add no duplicate handlers.
						bool isSucceedSetupAndPlayUI = SetupAndPlayUI();
						if( isSucceedSetupAndPlayUI == false)
						{
							break;
						}
                        // NPC play-in comes after a successful setup, so retries never repeat it.
                        m_Owner.m_NpcUI.PlayInNpc(Star.UI.NpcIllust.eNpc.Training);
						m_Step = eStep.Main;
					}
                    break;
                case eStep.Main:
                    // Callbacks only start m_UI.PlayOut; this check is where the state reacts to
                    // the menu having ended and chooses where to go.
                    if(m_UI.IsMenuEnd() == true)
                    {
                        // A selected shortcut takes priority over whichever library button was
                        // pressed.
                        if(SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut)
                        {
                            m_NextState = 2147483646;
                            m_Owner.m_NpcUI.PlayOut();
                        }
                        else
                        {
                            // Example: pressing Word sets LibraryStartMode to Word and next state
                            // 12, the ID MenuState_LibraryTitle returns. That state reads
                            // LibraryStartMode in its setup to choose the UI mode and header.
                            switch (m_UI.SelectButton)
                            {
                                case MenuLibraryUI.eButton.TitleExp:
                                    m_Owner.m_NpcUI.PlayOut();
                                    m_Owner.LibraryStartMode = MenuLibraryWordUI.eMode.ContentTitle;
                                    m_NextState = 12;
                                    break;
                                case MenuLibraryUI.eButton.Word:
                                    m_Owner.m_NpcUI.PlayOut();
                                    m_Owner.LibraryStartMode = MenuLibraryWordUI.eMode.Word;
                                    m_NextState = 12;
                                    break;
                                case MenuLibraryUI.eButton.OriginalChara:
                                    m_Owner.m_NpcUI.PlayOut();
                                    m_NextState = 14;
                                    break;
                                // The ADV branch leaves the NPC on screen, unlike the other
                                // branches; MenuState_LibraryEvent (ID 13) plays the NPC in again
                                // and passes m_NpcUI to its UI.
                                case MenuLibraryUI.eButton.ADV:
                                    m_NextState = 13;
                                    break;
                                case MenuLibraryUI.eButton.OPMovie:
                                    m_Owner.m_NpcUI.PlayOut();
                                    // The event state sets the same IsMenuLibraryStart flag before
                                    // it leaves for a movie or ADV.
                                    SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.IsMenuLibraryStart = true;
                                    SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SetMoviePlayParam("mv_op", SceneDefine.eSceneID.Menu);
                                    m_Owner.NextTransitSceneID = SceneDefine.eSceneID.MoviePlay;
                                    m_NextState = 2147483646;
                                    break;
                                default :
                                    // Makes the same choice as OnClickBackButton: go to Town when
                                    // IsMenuBackToHome is set, otherwise go to state 1.
                                    m_Owner.m_NpcUI.PlayOut();
                                    if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.IsMenuBackToHome == true)
                                    {
                                        m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Town;
                                        m_NextState = 2147483646;
                                    }
                                    else
                                    {
                                        m_NextState = 1;
                                    }
                                    break;
                            }
                        }
                        // UI終了.
                        SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ChildSceneID);
                        // m_NextState is fixed before the unload starts and is held until
                        // IsCompleteUnloadChildScene reports done.
                        m_Step = eStep.UnloadChildSceneWait;
                    }
                    break;
                case eStep.UnloadChildSceneWait:
                    if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(m_ChildSceneID) == true)
                    {
                        // Going back to None makes later updates idle instead of starting another
                        // unload or returning m_NextState twice.
                        m_Step = eStep.None;
                        return m_NextState;
                    }
                    break;
            }

            // -1 tells the caller this state is still running.
            return -1;
        }

        public bool SetupAndPlayUI()
        {
			// Any null result makes the PlayIn step retry; nothing is changed before this check.
			m_UI = UIUtility.GetMenuComponent<MenuLibraryUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
            if( m_UI == null )
			{
				return false;
			}
            m_UI.Setup();
            // Subscribed once per successful setup, which runs once per entry because the step
            // then moves on to Main.
            m_UI.OnClickButton += OnClickButton;

            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();

            // The back icon follows IsMenuBackToHome: Home when it is true, Back otherwise. This
            // matches the Town-or-state-1 choice made when the back button is pressed.
            if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.IsMenuBackToHome == false) 
            {
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.Library);
			}
            else
            {
                SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(GlobalSceneInfoWindow.eBackButtonIconType.Home, eSceneInfo.Library);
            }

			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
            m_UI.PlayIn();
            return true;
        }

        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
			// Pressing the Library shortcut while already in this state only clears the shortcut
			// selection, and the menu stays open.
			if(isCallFromShortCut && SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SelectedShortCutButton == GlobalUI.eShortCutButton.Library)
			{
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.ResetSelectedShortCut();
			}
			else
			{
				base.OnClickBackButton( isCallFromShortCut );

                m_Owner.m_NpcUI.PlayOut();

                if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.IsMenuBackToHome == true) 
                {
                    m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Town;
                    m_NextState = 2147483646;
                }
                else 
                {
                    m_NextState = 1;
                }

				// The state change itself waits for OnStateUpdate to see IsMenuEnd after this
				// play-out.
				GoToMenuEnd();
			}
		}

        private void OnClickButton()
        {
            GoToMenuEnd();
        }

        private void GoToMenuEnd()
        {
            // Closes the global scene info header before the UI plays out; the sub-states that use
            // a different header close it in their own back handlers.
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
            m_UI.PlayOut();
        }
    }
}
