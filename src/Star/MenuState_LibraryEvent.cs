/*
 * Shows the library event list and steps through load, activate, setup, main and unload, one step
 * per OnStateUpdate call. When the menu ends, SelectADVID decides the exit. An entry with no
 * script name plays its movie file, and an entry with a script starts ADV. Both of these set
 * IsMenuLibraryStart and next state 2147483646. A shortcut, or a SelectADVID of -1, clears
 * MenuLibADVParam instead. The UI's OnTransit event and the back button both end the menu through
 * m_UI.PlayOut. Before that, the back button asks the UI through ExecuteBack whether to leave.
 */
using UnityEngine;
using Star.UI.Menu;
using Star.UI.Global;

namespace Star
{
    public class MenuState_LibraryEvent : MenuState
    {
        //========================================
        // プロトタイプ.
        //========================================
        private MenuLibraryEventUI m_UI = null;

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
        public MenuState_LibraryEvent(MenuMain owner) : base(owner)
        {
        }

        public override int GetStateID()
        {
            // 13 is the next state MenuState_Library picks for its ADV button.
            return 13;
        }

        public override void OnStateEnter()
        {
            m_Step = eStep.First;
        }

        public override void OnStateExit()
        {
        }

        public override void OnDispose()
        {
            m_UI = null;
        }

        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.MenuLibraryEventUI;
        public override int OnStateUpdate()
        {
            switch (m_Step)
            {
                case eStep.First:
                    SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID, true);
                    m_Step = eStep.LoadWait;
                    break;
                case eStep.LoadWait:
                    if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID) == true)
                    {
                        SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);
                        m_Step = eStep.PlayIn;
                    }
                    break;
                case eStep.PlayIn:
                    {
                        bool isSucceedSetupAndPlayUI = SetupAndPlayUI();
                        if (isSucceedSetupAndPlayUI == false)
                        {
                            break;
                        }
                        // NPC play-in runs only after setup succeeded; the same m_NpcUI was
                        // already handed to the UI in SetupAndPlayUI.
                        m_Owner.m_NpcUI.PlayInNpc(Star.UI.NpcIllust.eNpc.Training);
                        m_Step = eStep.Main;
                    }
                    break;
                case eStep.Main:
                    if (m_UI.IsMenuEnd() == true)
                    {
                        if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut)
                        {
                            SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.MenuLibADVParam = null; // 渡されていたら選択せずに戻った場合は破棄する
                            m_NextState = 2147483646;
                        }
                        else
                        {
							// -1 means no entry was chosen, so the state returns to 4, the ID of
							// MenuState_Library, and drops any passed ADV parameter.
							if (m_UI.SelectADVID != -1)
							{                                                            
								// Example: an entry whose m_ScriptName is empty gets
								// SetMoviePlayParam with its m_MovieFileName and transits to
								// MoviePlay. An entry with a script name transits to ADV. Both use
								// Menu as the scene to come back to.
								if (string.IsNullOrEmpty(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ADVListDB.GetParam(m_UI.SelectADVID).m_ScriptName))
								{
									// スクリプト名がない場合はムービーを再生
                                    SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SetMoviePlayParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ADVListDB.GetParam(m_UI.SelectADVID).m_MovieFileName, SceneDefine.eSceneID.Menu);
									m_Owner.NextTransitSceneID = SceneDefine.eSceneID.MoviePlay;

								}
								else {
									// ADVに遷移するように
									GameGlobalParameter param = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
									param.SetAdvParam(m_UI.SelectADVID, SceneDefine.eSceneID.Menu, false);
									// The scene change to ADV or MoviePlay goes through
									// NextTransitSceneID together with next state 2147483646.
									m_Owner.NextTransitSceneID = SceneDefine.eSceneID.ADV;
								}
								// 戻ったらライブラリから始める
								SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.IsMenuLibraryStart = true;
								m_NextState = 2147483646;
							}
							else {
                                SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.MenuLibADVParam = null; // 渡されていたら選択せずに戻った場合は破棄する
                                m_NextState = 4;
							}
                        }
                        // UI終了.
                        SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ChildSceneID);
                        // The unload starts only after NextTransitSceneID and m_NextState are set,
                        // and those values are returned once the unload completes.
                        m_Step = eStep.UnloadChildSceneWait;
                    }
                    break;
                case eStep.UnloadChildSceneWait:
                    if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(m_ChildSceneID) == true)
                    {
                        // Back to None so later updates idle until the next OnStateEnter.
                        m_Step = eStep.None;
                        return m_NextState;
                    }
                    break;
            }

            return -1;
        }

        public bool SetupAndPlayUI()
        {
            m_UI = UIUtility.GetMenuComponent<MenuLibraryEventUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
            if (m_UI == null)
            {
                return false;
            }
            // The UI receives the owner's NPC UI here, unlike the other library sub-states, whose
            // Setup takes no NPC.
            m_UI.Setup(m_Owner.m_NpcUI);
            // OnTransit is the UI's signal that an entry was picked; the handler just starts
            // play-out, and the choice is read later from SelectADVID.
            m_UI.OnTransit += OnTransit;

            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();

            // This header always shows the Back icon, whatever IsMenuBackToHome holds.
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.LibraryADV);
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
            m_UI.PlayIn();
            return true;
        }

        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
            // The base handler runs first in both branches.
            base.OnClickBackButton(isCallFromShortCut);

            if (isCallFromShortCut == true)
            {
                // A shortcut ends the menu without ExecuteBack and without closing the scene info
                // header here.
                GoToMenuEnd();
            }
            else
            {
                // Only when ExecuteBack returns true does the state close the header and play out;
                // on false the menu stays in Main.
                bool isNextState = m_UI.ExecuteBack();
                if (isNextState == true)
                {
                    SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
                    GoToMenuEnd();
                }
            }
        }

        private void OnTransit()
        {
            GoToMenuEnd();
        }

        private void GoToMenuEnd()
        {
            // Does not close the scene info header; the back path closes it itself before calling
            // this.
            m_UI.PlayOut();
        }
    }
}
