/*
 * Runs the present screen. It loads the PresentUI child scene additively, activates it, and sets
 * up the UI, hooking the window's get, multi-get and result-closed events. Outside the signup
 * tutorial step it also opens the global UI with a back button. It waits until the menu reports
 * its end, picks the next scene, unloads the child scene, and returns the common final state. The
 * get handlers send claim requests, and the response refreshes the list, shows results and opens
 * messages for reduced counts and converted items.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
    // メインステード
    public class PresentState_Main : PresentState
    {
        private enum eStep
        {
            None = -1,

            First = 0,          // 開始
            LoadWait,           // ロード待ち    
            PlayIn,             // 画面表示の開始.
            Main,                   // 入力待ち
            UnloadChildSceneWait,   // 子シーン破棄待ち
        }

        private eStep                   m_Step = eStep.None;		// ステップ
        /// <summary>
        /// The same ID is used for loading, looking up the UI component by scene name, and
        /// unloading.
        /// </summary>
        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.PresentUI;

        private UI.Present.PresentUI m_UI = null;
        /// <summary>
        /// Holds the IDs of the last claim request, so its count can be compared with how many
        /// presents were actually got.
        /// </summary>
        private List<long> m_RequestMngIDList = new List<long>();

        public PresentState_Main(PresentMain owner) : base(owner)
        {
        }

        public override int GetStateID()
        {
            return (int)PresentMain.STATE_MAIN;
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

        public override int OnStateUpdate()
        {
            switch (m_Step)
            {
                case eStep.First:
                    // Starts the asynchronous load; LoadWait polls it to completion.
                    SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(this.m_ChildSceneID, true);
                    m_Step = eStep.LoadWait;
                    break;

                case eStep.LoadWait:
                    if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(this.m_ChildSceneID))
                    {
                        // Activated only after loading completes, so the UI component can be found
                        // in the PlayIn step.
                        SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(this.m_ChildSceneID);

                        m_Step = eStep.PlayIn;
                    }
                    break;

                case eStep.PlayIn:
                    {
                        // Retries every update until the PresentUI component is found.
                        bool isSetup = this.SetupAndPlayUI();
                        if (!isSetup)
                        {
                            break;
                        }

                        m_Step = eStep.Main;
                    }
                    break;
                
                // メイン.
                case eStep.Main:
                    // The menu reports its end after PlayOut, which GoToMenuEnd triggers from the
                    // back button or the tutorial result window.
                    if (m_UI.IsMenuEnd())
                    {
                        // When a shortcut was chosen, no scene ID is set here, so the target
                        // already held by the owner is used.
                        if (GameSystem.Inst.GlobalUI.IsSelectedShortCut)
                        {
                            this.m_NextState = (int)eCommonState.Final;
                        }
                        else
                        {
                            // チュートリアル
                            if (GameSystem.Inst.TutorialMng.GetTutoarialSeq() == eTutorialSeq.PresentGot_NextIsADVGachaPrevPlay)  // チュートリアル前はアドベンチャーに飛ばされる
                            {
                                // In this tutorial step the tutorial message is cleared and the
                                // adv parameters are set before the scene switches to ADV.
                                GameSystem.Inst.TutorialMessage.Clear();

                                m_Owner.NextTransitSceneID = SceneDefine.eSceneID.ADV;
                                GameSystem.Inst.GlobalParam.SetAdvParam(1000000, SceneDefine.eSceneID.ADV, false);
                            }
                            else
                            {
                                m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Town;
                            }
                            this.m_NextState = (int)eCommonState.Final;
                        }

                        // 子シーンを破棄する.
                        SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(this.m_ChildSceneID);
                        m_Step = eStep.UnloadChildSceneWait;
                    }
                    break;

                case eStep.UnloadChildSceneWait:
                    if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(this.m_ChildSceneID))
                    {
                        m_Step = eStep.None;
                        return this.m_NextState;
                    }
                    break;
            }

            return (int)eStateID.Invalid;
        }
        
        private bool SetupAndPlayUI()
        {
            //画面を生成するクラスを取得
            this.m_UI = UIUtility.GetMenuComponent<UI.Present.PresentUI>(SceneDefine.CHILD_SCENE_INFOS[this.m_ChildSceneID].m_SceneName);

            if (this.m_UI == null)
            {
                return false;
            }

            {
                this.m_UI.Setup();
                // Subscribes the handlers below to the window's events, so claims and result
                // closing reach this state.
                this.m_UI.GetPresentWindow().OnClickExecuteGet += ExecuteGet;
                this.m_UI.GetPresentWindow().OnClickGetMultiButton += ExecuteGetMulti;
                this.m_UI.GetPresentWindow().OnEndResultWindow += OnEndResultWindow;

                GameSystem gameSys = GameSystem.Inst;
                {
                    eTutorialSeq seq = gameSys.TutorialMng.GetTutoarialSeq();
                    // In this tutorial step the global UI is not opened and no back-button
                    // callback is registered.
                    if (seq == eTutorialSeq.SignupComplete_NextIsPresentGet)
                    {
                        // チュートリアル中に生成するグローバルrUIは別になる
                    }
                    else
                    {
                        gameSys.GlobalUI.Open();
                        gameSys.GlobalUI.SetSceneInfo(UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Home, eSceneInfo.Present);
                        gameSys.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
                    }
                }
            }

            //画面を表示
            this.m_UI.PlayIn();
            return true;
        }

        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
            // A shortcut to Present while already on this screen only resets the shortcut
            // selection and does nothing else.
            if(isCallFromShortCut && GameSystem.Inst.GlobalUI.SelectedShortCutButton == UI.Global.GlobalUI.eShortCutButton.Present)
            {
                // プレゼントが最初から開かれている場合はショートカットでプレゼントを押しても動かない
                GameSystem.Inst.GlobalUI.ResetSelectedShortCut();
                return;
            }

            base.OnClickBackButton(isCallFromShortCut);

            // Closes the scene info before PlayOut, which leads the Main step to finish.
            GameSystem.Inst.GlobalUI.CloseSceneInfo();

            this.GoToMenuEnd();
        }

        /// <summary>
        /// シーン終了
        /// </summary>
        private void GoToMenuEnd()
        {
            // Starts the UI's exit animation; the Main step polls IsMenuEnd to notice when it has
            // finished.
            m_UI.PlayOut();
        }


        /// <summary>
        /// プレゼント受け取り実行
        /// </summary>
        public void ExecuteGet(long presentMngID)
        {
            // Reuses the stored list, cleared first so it holds only this one ID.
            m_RequestMngIDList.Clear();
            m_RequestMngIDList.Add(presentMngID);
            GameSystem.Inst.PresentMng.Request_Get(m_RequestMngIDList, OnResponse_Get);
        }

        /// <summary>
        /// プレゼント受け取り実行(複数同時)
        /// </summary>
        public void ExecuteGetMulti(List<long> presentMngIDs)
        {
            // Stores the caller's list object itself, not a copy, for the count check in
            // OnResponse_Get.
            m_RequestMngIDList = presentMngIDs;
            GameSystem.Inst.PresentMng.Request_Get(presentMngIDs, OnResponse_Get);
        }

        /// <summary>
        /// プレゼント受け取りレスポンス
        /// </summary>
        public void OnResponse_Get(bool isError)
        {
            // On error nothing is refreshed and no message is shown.
            if(!isError)
            {
                m_UI.GetPresentWindow().Refresh();

                // 獲得結果演出を開始
                List<PresentManager.PresentData> list = GameSystem.Inst.PresentMng.GetGotList();
                // The result display opens only for multi-claims that got at least one present.
                if (list.Count > 0 && m_UI.GetPresentWindow().IsGetMulti)
                {
                    m_UI.GetPresentWindow().OpenResult(list);
                }

                // 数が上限値によって減らされたものがあるか確認し、減らされていた場合はメッセージ表示
                if(m_RequestMngIDList.Count > list.Count)
                {
                    GameSystem.Inst.CmnMsgWindow.Open(UI.CommonMessageWindow.eType.OK, eText_MessageDB.PresentGetTitle, eText_MessageDB.PresentHaveNumOver, null);
                }

                for(int i = 0; i < list.Count; ++i)
                {
                    // 獲得結果から変換結果があるものを確認し、あればメッセージ表示
                    if(list[i].m_AltItemID != -1)
                    {
                        string charaName = GameSystem.Inst.DbMng.CharaListDB.GetParam(list[i].m_ID).m_Name;
                        string itemName = GameSystem.Inst.DbMng.ItemListDB.GetParam(list[i].m_AltItemID).m_Name;
                        GameSystem.Inst.CmnMsgWindow.Open(
                            UI.CommonMessageWindow.eType.OK,
                            GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.PresentGetTitle),
                            GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.PresentAltResult, charaName, itemName), null);
                    }
                }
            }
        }

        public void OnEndResultWindow()
        {
            // チュートリアル
            eTutorialSeq seq = GameSystem.Inst.TutorialMng.GetTutoarialSeq();
            // In this tutorial step, closing the result window ends the menu at once through
            // PlayOut.
            if (seq == eTutorialSeq.PresentGot_NextIsADVGachaPrevPlay)  // チュートリアル前はアドベンチャーに飛ばされる
            {
                GoToMenuEnd();
            }
        }
    }
}
