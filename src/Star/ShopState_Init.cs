/*
 * Prepares the shop before any menu state runs. It waits for GameSystem to be available, starts
 * the town BGM and loads the NPC display child scene. It then opens the shop background, stores
 * the NPC UI on the owner and closes the loading screen. It returns GoToMenu once the loading UI
 * reports complete, and -1 on every earlier update. Unlike the menu states, it never unloads its
 * child scene, so the NPC display stays for later states such as the build top.
 */
using UnityEngine;

using Star.UI.Global;
using Star.UI;
using Star.UI.BackGround;

namespace Star
{
	public class ShopState_Init : ShopState
	{
		private enum eStep
        {
            None = -1,

            First = 0,
			Load_Wait,
			Load_WaitBG,
			SetupUI,

			End,
        }

 
        ShopState_Init.eStep m_Step = ShopState_Init.eStep.None;
		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.NPCCharaDisplayUI;

		public ShopState_Init(ShopMain owner) : base(owner) {}
		
		public override int GetStateID()
        {
            return (int)eMainState.Init;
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
        }


        public override int OnStateUpdate()
        {
			switch(m_Step){
				case eStep.First:
					// The step stays at First until GameSystem exists and is available, since
					// every later step uses it.
					if((SingletonMonoBehaviour<GameSystem>.Inst == null)
					||(SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable() == false)){
						break;
					}
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID, true);

					eSoundBgmListDB townBgmID = TownUtility.GetTownBgmID();
					// The BGM starts only when it isn't already playing, so arriving with the town
					// BGM on doesn't restart it.
					if (!SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.IsPlayingBGM(townBgmID)){
						SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlayBGM(townBgmID, 1.0f);
					}
					m_Step = eStep.Load_Wait;
                    break;

				case eStep.Load_Wait:
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID)){
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);
						SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Open(UIBackGroundManager.eBackGroundOrderID.Low, UIBackGroundManager.eBackGroundID.Shop, false);
						m_Step = eStep.Load_WaitBG;
					}
					break;

				case eStep.Load_WaitBG:
					// Setup waits until no background is still loading.
					if(SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.IsLoadingAny()) break;
					m_Step = eStep.SetupUI;
					break;

				case eStep.SetupUI: {
					bool isSetupUI = this.SetupUI();
					if(!isSetupUI) break;
					// The loading screen is closed only after the NPC UI is found, and End waits
					// for the close to complete before leaving.
					SingletonMonoBehaviour<GameSystem>.Inst.LoadingUI.Close();
					m_Step = eStep.End;
					break;
				}
			
				case eStep.End:
					if(!SingletonMonoBehaviour<GameSystem>.Inst.LoadingUI.IsComplete()) break;
					m_Step = eStep.None;
					return (int)eMainState.GoToMenu;
            }

            return -1;
        }

		private bool SetupUI()
        {
			m_Owner.m_NpcUI = UIUtility.GetMenuComponent<Star.UI.NPCCharaDisplayUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
			if(m_Owner.m_NpcUI == null){
                return false;
            }
			m_Owner.m_NpcUI.Setup();
            return true;
		}

        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
			base.OnClickBackButton(isCallFromShortCut);
        }
	}
}
