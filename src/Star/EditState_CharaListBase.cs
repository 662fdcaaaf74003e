/*
 * Runs the flow shared by the character list states. On entry it loads the list child scene
 * additively, unless EditMain already holds its UI, and activates the scene once it is loaded. It
 * then finds the CharaListUI, lets the subclass set its mode, sets it up and plays it in. When the
 * menu ends, it returns the shortcut state if a shortcut was chosen, otherwise whatever the
 * subclass's OnMenuEnd picks; -1 means stay in this state.
 */
namespace Star
{
	/// <summary>
	/// キャラ一覧から1人選ぶステートの共通部. キャラ一覧は EditMain が使い回す.
	/// </summary>
	public abstract class EditState_CharaListBase : EditState
	{
		private enum eStep
		{
			None = -1,
			First,
			LoadWait,
			PlayIn,
			Main,
		}
		private eStep m_Step = eStep.None;

		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.CharaListUI;

		public EditState_CharaListBase(EditMain owner) : base(owner) { }

		public override void OnStateEnter()
		{
			m_Step = eStep.First;
		}

		public override int OnStateUpdate()
		{
			switch (m_Step)
			{
				case eStep.First:
					if (m_Owner.CharaListUI != null)
					{
						m_Step = eStep.PlayIn;
					}
					else
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID);
						m_Step = eStep.LoadWait;
					}
					break;

				case eStep.LoadWait:
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID))
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);
						m_Step = eStep.PlayIn;
					}
					break;

				case eStep.PlayIn:
					// Fetched again on every entry, including for a reused list, and retried each
					// update until the component is found.
					m_Owner.CharaListUI = UIUtility.GetMenuComponent<Star.UI.Edit.CharaListUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
					if (m_Owner.CharaListUI == null)
					{
						break;
					}

					SetMode(m_Owner.CharaListUI);
					m_Owner.CharaListUI.Setup();
					SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
					m_Owner.CharaListUI.PlayIn();

					m_Step = eStep.Main;
					break;

				case eStep.Main:
					if (m_Owner.CharaListUI.IsMenuEnd())
					{
						m_Step = eStep.None;
						if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut)
						{
							return (int)eStateMain.ShortCut;
						}
						return OnMenuEnd(m_Owner.CharaListUI);
					}
					break;
			}

			return -1;
		}

		/// <summary>
		/// 一覧のモードを決める.
		/// </summary>
		protected abstract void SetMode(Star.UI.Edit.CharaListUI ui);

		/// <summary>
		/// 一覧が閉じたとき. 選ばれた結果を反映して次のステートを返す.
		/// </summary>
		protected abstract int OnMenuEnd(Star.UI.Edit.CharaListUI ui);

		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			base.OnClickBackButton(isCallFromShortCut);

			// Playing out leads to the menu end that the Main step waits for through IsMenuEnd.
			m_Owner.CharaListUI.PlayOut();
		}
	}
}
