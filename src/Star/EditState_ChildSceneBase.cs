/*
 * Provides the frame for edit states that show one child scene UI. A ChildSceneUIStep built from
 * the scene ID does the loading and display each update. It hands the found UI to SetupUI, which
 * stores it in m_UI before the subclass's Setup runs, and asks OnMenuEnd for the next state once
 * the UI closes.
 */
using Star.UI;

namespace Star
{
	/// <summary>
	/// 子シーンのUIを1つ出す編成ステートの共通部.
	/// </summary>
	public abstract class EditState_ChildSceneBase<UIType> : EditState where UIType : MenuUIBase
	{
		protected UIType m_UI;

		private ChildSceneUIStep<UIType> m_Step;

		public EditState_ChildSceneBase(EditMain owner, SceneDefine.eChildSceneID childSceneID) : base(owner)
		{
			m_Step = new ChildSceneUIStep<UIType>(childSceneID);
		}

		public override void OnStateEnter()
		{
			m_Step.Start();
		}

		public override void OnDispose()
		{
			m_UI = null;
		}

		public override int OnStateUpdate()
		{
			return m_Step.Update(SetupUI, OnMenuEnd);
		}

		private void SetupUI(UIType ui)
		{
			m_UI = ui;
			Setup();
		}

		/// <summary>
		/// m_UIの準備. 出す前に呼ぶ.
		/// </summary>
		protected abstract void Setup();

		/// <summary>
		/// UIが閉じたとき. 次のステートを返す.
		/// </summary>
		protected abstract int OnMenuEnd();
	}
}
