/*
 * The first training state moves one step per OnStateUpdate call. It waits for GameSystem, starts
 * loading the NPCCharaDisplayUI child scene and the town BGM, activates the scene, then opens and
 * waits for the training background. It then binds the NPC UI onto the owner and closes the
 * loading screen. It returns -1 while working and eState.Main once the loading screen has finished
 * closing.
 */
namespace Star
{
	public class TrainingState_Init : TrainingState 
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

		private eStep m_Step = eStep.None;

		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.NPCCharaDisplayUI;
		
		public TrainingState_Init(TrainingMain owner)
		: base(owner)
		{
		}

		public override int GetStateID()
		{
			return (int)eState.Init;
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
		
		/// <summary>
		/// A step waits by leaving m_Step unchanged and returning -1, and the switch advances at
		/// most one step per call.
		/// </summary>
		public override int OnStateUpdate()
		{
			switch ( m_Step )
			{
				case eStep.First:
				{
					// ゲームが未始末状態なので、待機.
					if ( GameSystem.Inst == null || ! GameSystem.Inst.IsAvailable() )
					{
					}
					else 
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID, true);
						
						// BGMの読み込み
						eSoundBgmListDB townBgmID = TownUtility.GetTownBgmID();
						// The BGM starts only if it is not already playing, so a BGM already
						// playing is not restarted.
						if ( !GameSystem.Inst.SoundMng.IsPlayingBGM(townBgmID) )
						{
							GameSystem.Inst.SoundMng.PlayBGM(townBgmID);
						}
						
						m_Step = eStep.Load_Wait;
					}
				}
				break;

				case eStep.Load_Wait:
				{
					if ( SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID) )
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);

						// バックグラウンドを表示
						GameSystem.Inst.BackGroundManager.Open(Star.UI.BackGround.UIBackGroundManager.eBackGroundOrderID.Low, Star.UI.BackGround.UIBackGroundManager.eBackGroundID.Training, false);

						m_Step = eStep.Load_WaitBG;
					}
				}
				break;

				case eStep.Load_WaitBG:
				{
					if ( GameSystem.Inst.BackGroundManager.IsLoadingAny() )
					{
						// BG生成待ち.
					}
					else 
					{
						m_Step = eStep.SetupUI;
					}
				}
				break;

				case eStep.SetupUI:
				{
					// While the UI component cannot be found, the step stays SetupUI and is
					// retried on the next update.
					bool isAllSetupUISucceeded = SetupUI();
					if ( ! isAllSetupUISucceeded )
					{
						break;
					}
					
					GameSystem.Inst.LoadingUI.Close();

					m_Step = eStep.End;
				}
				break;
				
				case eStep.End:
				{
					// Stays in End until the loading screen reports that its close is complete.
					if ( ! GameSystem.Inst.LoadingUI.IsComplete() )
					{
					}
					else 
					{
						m_Step = eStep.None;
						return (int)eState.Main;
					}
				}
				break;
			}
			
			return -1;
		}

		/// <summary>
		/// Stores the NPC UI on the owner, where TrainingState_Main later passes it to
		/// TrainingUI.Setup; returns false while the component is missing.
		/// </summary>
		private bool SetupUI()
		{
			m_Owner.m_NpcUI = UIUtility.GetMenuComponent<Star.UI.NPCCharaDisplayUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
			if ( null == m_Owner.m_NpcUI )
			{
				return false;
			}
			m_Owner.m_NpcUI.Setup();

			return true;
		}

		/// <summary>
		/// バックボタン入力.
		/// </summary>
		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			base.OnClickBackButton( isCallFromShortCut );
		}
	}
}
