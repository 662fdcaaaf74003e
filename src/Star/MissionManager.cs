/*
 * Drives the mission feature. A singleton MissionManager prepares a server API object and a
 * pre-completion popup prefab. Its Update, called every frame, then runs the mission menu as an
 * additive child scene and shows one popup at a time for missions the API reports as
 * pre-completed. Prepare must run first, and Update finishes preparation through Preparing before
 * any menu or popup step runs. The static methods forward game events through Inst to the API, and
 * GetCategoryToMissionUIData copies API packages into UI rows for one category.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
    public class MissionManager
    {
        /// <summary>
        /// Preparation progress; Update only advances the menu and the popups once this has left
        /// Preparing.
        /// </summary>
        private enum ePrepareStep : int
        {
            None = -1,
            Preparing = 0,
            DonePrepare = 1,
        }

        /// <summary>
        /// Menu steps, which Update walks in declaration order from First to End and then back to
        /// None.
        /// </summary>
        private enum eStep : int
        {
            None = -1,
            First = 0,
            LoadWait = 1,
            PlayIn = 2,
            Main = 3,
            PlayOut = 4,
            UnloadChildSceneWait = 5,
            End = 6,
        }

        // シングルトン
        public static MissionManager Inst = null;

        //表示中のUI
        private Star.UI.Mission.MissionUI m_MissionUI;
        /// <summary>
        /// True from OpenUI until the End step sees the child scene unloaded; it keeps OpenUI from
        /// restarting a menu that is already open.
        /// </summary>
        private bool	m_IsOpenUI = false;

        private ePrepareStep m_PrepareStep = ePrepareStep.None;
        /// <summary>
        /// Set in the same Prepare call that sets Inst, so the static forwarders, which only check
        /// Inst, use it without a null check.
        /// </summary>
        private IMissionServerApi  m_MissionApi = null;
        //
        //ポップアップ表示管理

        GameObject m_PopUpModel = null;
		/// <summary>
		/// The single popup on screen, or null; a new popup is created only while this is null.
		/// </summary>
		MissionPopupControll	m_PopUpWindow = null;
        /// <summary>
        /// Mask of popup timings handed to GetPreCompMission; Prepare turns on PopNon and
        /// SetPopUpActive changes the other bits.
        /// </summary>
        PopupMaskFunc  m_PopUpMask = null;                

        private eStep m_Step = eStep.None;

        //メニュー下準備
        ABResourceLoader	m_Loader = null;
        /// <summary>
        /// Handle of the popup prefab load; it is non-null only while that load is pending.
        /// </summary>
        ABResourceObjectHandler m_LoadingHndl = null;

        public MissionManager()
        {
        }

        /// <summary>
        /// Claims Inst if no manager holds it yet. Unless already prepared, it creates the popup
        /// mask once, creates the server API and loader, and starts loading the popup prefab;
        /// Update completes the rest through Preparing.
        /// </summary>
        public void Prepare()
        {
            if (Inst == null)
            {
                Inst = this;
            }

            if (IsDonePrepare())
            {
                return;
            }

            if (m_PopUpMask == null)
            {
                m_PopUpMask = new PopupMaskFunc();
                // PopNon is on from the start; every other timing bit stays off until
                // SetPopUpActive turns it on.
                m_PopUpMask.PopUpActive(eXlsPopupTiming.PopNon, true);
            }

            m_MissionApi = IMissionServerApi.CreateServerApi();

            if (m_Loader == null)
            {
                m_Loader = new ABResourceLoader(-1);
            }
            // The load is asynchronous; Preparing polls this handle each frame.
            m_LoadingHndl = m_Loader.Load("prefab/ui/missionprecomp.muast");

            m_PrepareStep = ePrepareStep.Preparing;

            return;
        }

        //準備ができてるかどうか
        public bool IsDonePrepare()
        {
            // Preparation counts as done only when the API exists and reports itself available,
            // the popup model is loaded, the mask exists and Preparing has finished.
            if (m_MissionApi == null)
            {
                return false;
            }

            if (!m_MissionApi.IsAvailable())
            {
                return false;
            }

            if (m_PopUpModel == null)
            {
                return false;
            }

            if (m_PopUpMask == null)
            {
                return false;
            }

            if (m_PrepareStep != ePrepareStep.DonePrepare)
            {
                return false;
            }

            return true;
        }

        // タイトルに戻る時に呼ぶRelease
        public void ForceResetOnReturnTitle()
        {
            // m_PrepareStep goes back to None, which by itself makes IsDonePrepare false, so the
            // next Prepare runs the setup again. m_PopUpModel and Inst are kept.
            if (m_MissionApi != null)
            {
                IMissionServerApi.DestroyServerApi();
            }

            if (m_LoadingHndl != null)
            {
                if (m_Loader != null)
                {
                    m_Loader.Unload(m_LoadingHndl);
                }
                m_LoadingHndl = null;
            }
            // Clear turns off every bit, PopNon included. Prepare only re-creates the mask when it
            // is null, so the bits stay off until SetPopUpActive sets them.
            if(m_PopUpMask!=null)
            {
                m_PopUpMask.Clear();
            }

            m_PrepareStep = ePrepareStep.None;
            m_MissionUI = null;
            m_IsOpenUI = false;

            m_Step = eStep.None;
        }

        /// <summary>
        /// Polls the prefab load. On an error it retries and stays in Preparing. On success it
        /// keeps the MissionPreComp object, releases the handle and marks preparation done.
        /// </summary>
        void Preparing()
        {
            if (m_LoadingHndl != null && m_LoadingHndl.IsDone())
            {
                if (m_LoadingHndl.IsError())
                {
                    m_LoadingHndl.Retry();
                }
                else
                {
                    m_PopUpModel = m_LoadingHndl.FindObj("MissionPreComp", true) as GameObject;
                    m_Loader.Unload(m_LoadingHndl);
                    m_LoadingHndl = null;
                    m_PrepareStep = ePrepareStep.DonePrepare;
                }
            }
            return;
        }

        /// <summary>
        /// Does nothing before Prepare has set Inst.
        /// </summary>
        public static void SetPopUpActive(eXlsPopupTiming fcategoryid, bool factive)
        {
            if (Inst != null)
            {
                Inst.m_PopUpMask.PopUpActive( fcategoryid , factive );
            }
        }

        //
        //アクションが完了してもよいよってことを教える。ここから進むかどうか自動判定
        //
        public static void UnlockAction( eXlsMissionSeg fcategory , object factionno )
        {
            // factionno must hold a boxed int: unboxing a boxed enum or long to int throws
            // InvalidCastException. Does nothing before Inst is set.
            if (Inst != null)
            {
                Inst.m_MissionApi.UnlockAction(fcategory, (int)factionno);
            }
        }
        //
        //完了しても良い条件になったのだよってこと伝える
        //
        public static void CompleteMission( long fcompmangeid )
        {
            if(Inst!=null)
            {
                Inst.m_MissionApi.CompleteMission( fcompmangeid );
            }
        }

        public static void EntryRefreshCallback( RefreshCallback pcallback , int fkeyid )
        {
            if(Inst!=null)
            {
                Inst.m_MissionApi.EntryRefreshCallback(pcallback , fkeyid);
            }
        }

        public static void ReleaseRefreshCallback( int fkeyid )
        {
            if(Inst!=null)
            {
                Inst.m_MissionApi.ReleaseRefreshCallback( fkeyid );
            }
        }

        /// <summary>
        /// Returns 0 when no manager exists; otherwise returns the API's count of pre-completed
        /// missions.
        /// </summary>
        public static int    GetNewListUpNum()
        {
            if(Inst!=null)
            {
                return  Inst.m_MissionApi.GetPreCompNum();
            }

            return  0;
        }

        /// <summary>
        /// Builds UI rows for one category in two passes: the first counts matches to size the
        /// array, the second copies fields in list order. If nothing matches, m_Table is an empty
        /// array, not null.
        /// </summary>
        public MissionUIDataPack    GetCategoryToMissionUIData( eMissionCategory Category )
        {
            MissionUIDataPack   pack;
            
            List<IMissionPakage> mission_list = m_MissionApi.GetMissionList();
           
            pack = new MissionUIDataPack();
            //まずは数を数えて
            int         listup_num = 0;
            for (int i = 0; i < mission_list.Count; i++)
            {
                if (mission_list[i].m_Type == Category)
                {
                    listup_num++;
                }
            }

            if (listup_num != 0)
            {
                pack.m_Table = new IMissionUIData[listup_num];
                listup_num = 0;
                for (int i = 0; i < mission_list.Count; i++)
                {
                   if(mission_list[i].m_Type == Category)
                   {
                        pack.m_Table[listup_num] = new IMissionUIData();
                        pack.m_Table[listup_num].m_Type = mission_list[i].m_Type;
                        // GetTargetMessage is virtual, so character packages get their
                        // nickname-formatted text here.
                        pack.m_Table[listup_num].m_TargetMessage = mission_list[i].GetTargetMessage();
                        pack.m_Table[listup_num].m_RewardType = mission_list[i].m_RewardCategory;
                        pack.m_Table[listup_num].m_RewardID = mission_list[i].m_RewardNo;
                        pack.m_Table[listup_num].m_RewardNum = mission_list[i].m_RewardNum;
                        pack.m_Table[listup_num].m_DatabaseID = mission_list[i].m_ListUpID;
                        pack.m_Table[listup_num].m_ManageID = mission_list[i].m_KeyManageID;
                        pack.m_Table[listup_num].m_Rate = mission_list[i].m_Rate;
                        pack.m_Table[listup_num].m_RateMax = mission_list[i].m_RateBase;
                        pack.m_Table[listup_num].m_State = mission_list[i].m_State;
                        pack.m_Table[listup_num].m_LimitTime = mission_list[i].m_LimitTime;
                        listup_num++;
                    }
                }
            }
            else
            {
                pack.m_Table = new IMissionUIData[0];
            }
            
            return pack;
        }

        //UIを操作します
        public void OpenUI()
        {
            // Ignored while a menu is open. Otherwise it blocks input on the GameSystem object and
            // starts the step machine at First; the PlayIn step lifts the block once the UI is set
            // up.
            if (m_IsOpenUI)
            {
                return;
            }

            //Lock
            SingletonMonoBehaviour<GameSystem>.Inst.InputBlock.SetBlockObj(SingletonMonoBehaviour<GameSystem>.Inst.gameObject, true);

            m_IsOpenUI = true;
            m_Step = eStep.First;
        }

        public void CloseUI()
        {
            // Only starts the UI's exit animation; Update's Main step notices IsMenuEnd and
            // unloads the scene.
            if (m_MissionUI != null)
            {
                m_MissionUI.PlayOut();
            }
        }

        public bool IsOpenUI()
        {
            return m_IsOpenUI;
        }

        //毎フレーム叩き続けることで進行
        public void Update()
        {
            //Loaderの進行
            if (m_Loader != null)
            {
                // The loader advances every frame, also before preparation is done, because
                // Preparing waits on its handle.
                m_Loader.Update();
            }
            // While preparing, Update returns here, so neither the menu steps nor the popup logic
            // run until the prefab has loaded.
            switch (m_PrepareStep)
            {
                case ePrepareStep.Preparing:
                    {
                        //準備中
                        Preparing();
                    }
                    return;
            }

            switch (m_Step)
            {
                case eStep.None:
                    break;

                case eStep.First:
                    // Scene loading and the API's list fetch start together, and LoadWait waits
                    // for both to finish.
                    SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(SceneDefine.eChildSceneID.MissionUI, true);

                    m_MissionApi.StarApi();

                    m_Step = eStep.LoadWait;
                    break;

                case eStep.LoadWait:
                    if( m_MissionApi.IsListUp() && 
                        SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(SceneDefine.eChildSceneID.MissionUI) )
                    {
                        SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(SceneDefine.eChildSceneID.MissionUI);
                        
                        m_Step = eStep.PlayIn;
                    }
                    break;

                case eStep.PlayIn:
                    // The UI component may not exist yet on the first frames after activation, so
                    // this step repeats until it is found.
                    m_MissionUI = UIUtility.GetMenuComponent<Star.UI.Mission.MissionUI>(SceneDefine.CHILD_SCENE_INFOS[SceneDefine.eChildSceneID.MissionUI].m_SceneName);
                    if (m_MissionUI == null)
                    {
                        break;
                    }
                    m_MissionUI.Setup();
                    m_MissionUI.PlayIn();
                    // Input is unblocked only here, after Setup and PlayIn, so taps cannot reach
                    // the menu while it is loading.
                    SingletonMonoBehaviour<GameSystem>.Inst.InputBlock.SetBlockObj(SingletonMonoBehaviour<GameSystem>.Inst.gameObject, false);
                    m_Step = eStep.Main;
                    break;

                case eStep.Main:
                    // If the UI is gone, the step machine resets without unloading the scene.
                    if (m_MissionUI == null)
                    {
                        m_IsOpenUI = false;
                        m_Step = eStep.None;
                        break;
                    }

                    if (m_MissionUI.IsMenuEnd())
                    {
                        Resources.UnloadUnusedAssets();
                        m_MissionUI = null;
                        SingletonMonoBehaviour<GameSystem>.Inst.SceneLoader.UnloadChildSceneAsync(SceneDefine.eChildSceneID.MissionUI);
                        m_Step = eStep.UnloadChildSceneWait;
                    }
                    break;

                case eStep.UnloadChildSceneWait:
                    if (SingletonMonoBehaviour<GameSystem>.Inst.SceneLoader.IsCompleteUnloadChildScene(SceneDefine.eChildSceneID.MissionUI))
                    {
                        m_Step = eStep.End;
                    }
                    break;

                // End repeats the unload check before clearing m_IsOpenUI, so OpenUI becomes
                // possible one frame after the unload completes.
                case eStep.End:
                    // シーン遷移が終わるまで待つ
                    if (SingletonMonoBehaviour<GameSystem>.Inst.SceneLoader.IsCompleteUnloadChildScene(SceneDefine.eChildSceneID.MissionUI))
                    {
                        m_IsOpenUI = false;
                        m_Step = eStep.None;
                    }
                    break;
            }


			// Popup handling runs every frame after preparation, whether or not the menu is open,
			// and keeps at most one popup alive.
			if(m_PopUpModel != null)
			{
				//アクティブならば
				if( m_PopUpWindow == null )
				{
					if( m_MissionApi.IsPreComp() )
					{
						// The API receives the popup mask; a null result leaves no popup this
						// frame.
						IMissionPakage fpakage = m_MissionApi.GetPreCompMission( m_PopUpMask );
						if( fpakage != null )
						{
							//OpenUIだと遅い
							//ActiveするだけのGameObjectなのでInstantiateで
							GameObject	newok = Object.Instantiate(m_PopUpModel) as GameObject;
							// DontDestroyOnLoad keeps the popup alive across scene loads until it
							// destroys itself.
							Object.DontDestroyOnLoad(newok);
							m_PopUpWindow = newok.AddComponent< MissionPopupControll >();
							m_PopUpWindow.SetUp(fpakage);
						}
					}
				}
				else
				{
					// IsEnd becomes true when the hold time runs out; SetAutoDestroy then starts
					// the slide-out, the window destroys itself, and the manager just drops its
					// reference. A popup closed by a click never reports IsEnd. Its reference is
					// released once the destroyed component compares equal to null under Unity's
					// overloaded ==.
					if( m_PopUpWindow.IsEnd() )
					{
                        m_PopUpWindow.SetAutoDestroy();
						m_PopUpWindow = null;
					}
				}
			}
        }

        public static void RebuildMissionList()
        {
            if (Inst != null)
            {
                // Does nothing before Prepare has set Inst.
                Inst.m_MissionApi.RebuildMissionList();
            }
        }
    }
}
