/*
 * Shows the stored limit break result in its child scene UI and returns to the limit break list
 * once it closes. It reopens the global UI on that frame, since the limit break state closed it.
 */
namespace Star
{
	/// <summary>
	/// 限界突破の結果. タップで閉じてキャラ一覧へ戻る.
	/// </summary>
	public class EditState_LimitBreakResult : EditState_ChildSceneBase<Star.UI.Edit.LimitBreakResultUI>
	{
		public EditState_LimitBreakResult(EditMain owner) : base(owner, SceneDefine.eChildSceneID.LimitBreakResultUI) { }

		public override int GetStateID() { return (int)EditMain.eState.LimitBreakResult; }

		public override int OnStateUpdate()
		{
			int nextState = base.OnStateUpdate();
			if (nextState != -1)
			{
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
			}
			return nextState;
		}

		protected override void Setup()
		{
			m_UI.Setup(m_Owner.LimitBreakResult);
		}

		protected override int OnMenuEnd()
		{
			return (int)EditMain.eState.CharaListLimit;
		}
	}
}
