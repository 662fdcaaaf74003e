namespace Star
{
	/// <summary>
	/// 編成シーンのステート基底.
	/// </summary>
	public class EditState : GameStateBase
	{
		/// <summary>
		/// 全ステート共通の遷移先. ShortCutはシーン終了(CommonState_Final).
		/// </summary>
		protected enum eStateMain
		{
			ShortCut = EditMain.eState.Final,
		}

		protected EditMain m_Owner;

		/// <summary>
		/// -1 means stay in the current state.
		/// </summary>
		protected int m_NextState = -1;

		public EditState(EditMain owner)
		{
			m_Owner = owner;
		}

		public override int GetStateID()
		{
			return -1;
		}

		public override void OnStateEnter()
		{
		}

		public override void OnStateExit()
		{
		}

		public override void OnDispose()
		{
		}

		public override int OnStateUpdate()
		{
			return -1;
		}

		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
		}
	}
}
