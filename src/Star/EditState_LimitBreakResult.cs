namespace Star
{
	/// <summary>
	/// 限界突破の結果. タップで閉じてキャラ一覧へ戻る.
	/// </summary>
	public class EditState_LimitBreakResult : EditState
	{
		private enum eStep
		{
			None = -1,
			First,
			LoadWait,
			PlayIn,
			Main,
			UnloadChildSceneWait,
		}
		private eStep m_Step = eStep.None;

		private Star.UI.Edit.LimitBreakResultUI m_UI;

		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.LimitBreakResultUI;

		public EditState_LimitBreakResult(EditMain owner) : base(owner) { }

		public override int GetStateID() { return (int)EditMain.eState.LimitBreakResult; }

		public override void OnStateEnter()
		{
			m_Step = eStep.First;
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
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID);
					m_Step = eStep.LoadWait;
					break;

				case eStep.LoadWait:
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID))
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);
						m_Step = eStep.PlayIn;
					}
					break;

				case eStep.PlayIn:
					m_UI = UIUtility.GetMenuComponent<Star.UI.Edit.LimitBreakResultUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
					if (m_UI == null)
					{
						break;
					}

					m_UI.Setup(m_Owner.LimitBreakResult);
					m_UI.PlayIn();
					m_Step = eStep.Main;
					break;

				case eStep.Main:
					if (m_UI.IsMenuEnd())
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ChildSceneID);
						m_Step = eStep.UnloadChildSceneWait;
					}
					break;

				case eStep.UnloadChildSceneWait:
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(m_ChildSceneID))
					{
						SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
						m_Step = eStep.None;
						return (int)EditMain.eState.CharaListLimit;
					}
					break;
			}

			return -1;
		}
	}
}
