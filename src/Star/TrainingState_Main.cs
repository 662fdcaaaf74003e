/*
 * The main training state loads and activates the TrainingUI child scene, sets the UI up with the
 * owner's NPC UI, opens the global UI, and plays the menu in. It then waits for IsMenuEnd. At the
 * end it unloads the child scene, sets OccurredTrainingPrepare in local save data, saves, and
 * returns ShortCutJump. The back button calls PlayOut on the UI.
 */
using Star.UI.Training;

namespace Star
{
	public class TrainingState_Main : TrainingState 
	{
		private Star.UI.Training.TrainingUI m_UI = null;

		private enum eStep
		{
			None = -1,
			First = 0,
			LoadWait,
			PlayIn,
			Main,
			UnloadChildSceneWait,
		}

		private eStep m_Step = eStep.None;

		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.TrainingUI;

		public TrainingState_Main(TrainingMain owner)
		: base(owner)
		{
		}

		public override int GetStateID()
		{
			return (int)eState.Main;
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
			switch ( m_Step )
			{
				case eStep.First:
				{
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID, true);

					m_Step = eStep.LoadWait;
				}
				break;

				case eStep.LoadWait:
				{
					if ( SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID) )
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);

						m_Step = eStep.PlayIn;
					}
				}
				break;
				
				case eStep.PlayIn:
				{
					bool isSetupAndPlayAll = SetupAndPlayUI();
					if ( ! isSetupAndPlayAll )
					{
						break;
					}

					m_Step = eStep.Main;
				}
				break;
				
				// Both branches go to ShortCutJump. Only the branch without a selected shortcut
				// sets Town as the owner's next scene; otherwise NextTransitSceneID is left
				// untouched.
				case eStep.Main:
				{
					if ( m_UI.IsMenuEnd() )
					{
						if ( GameSystem.Inst.GlobalUI.IsSelectedShortCut )
						{
							// 後は奥におまかせ.
							m_NextState = (int)eState.ShortCutJump;
						}
						else 
						{
							m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Town;
							m_NextState = (int)eState.ShortCutJump;
						}
					
						// 終了.
						SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ChildSceneID);

						m_Step = eStep.UnloadChildSceneWait;
					}
				}
				break;

				// The save flag is written only after the unload completes, and the m_NextState
				// chosen in the Main step is returned here.
				case eStep.UnloadChildSceneWait:
				{
					if ( SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(m_ChildSceneID) )
					{
						LocalSaveData.Inst.OccurredTrainingPrepare = true;
						LocalSaveData.Inst.Save();
						m_Step = eStep.None;
						return m_NextState;
					}
				}
				break;
			}
			
			return -1;
		}
		
		/// <summary>
		/// UIセットアップと、再生まで.
		/// </summary>
		public bool SetupAndPlayUI()
		{
			// Returns false while the TrainingUI component is not yet found, so the PlayIn step
			// retries on the next update.
			m_UI = UIUtility.GetMenuComponent<Star.UI.Training.TrainingUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
			if ( null == m_UI )
			{
				return false;
			}
			
			m_UI.Setup(m_Owner.m_NpcUI);

			GameSystem.Inst.GlobalUI.Open();
			GameSystem.Inst.GlobalUI.SetSceneInfo(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Home, eSceneInfo.Training);
			// Routes the global back button to this state's OnClickBackButton, which calls PlayOut
			// on the UI through GoToMenuEnd.
			GameSystem.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
			
			// トレーニングメニュー演出を再生.
			m_UI.PlayIn();
			
			return true;
		}

		/// <summary>
		/// バックボタン入力.
		/// </summary>
		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			base.OnClickBackButton( isCallFromShortCut );

			// 終了演出に遷移.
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
