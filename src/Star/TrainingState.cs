/*
 * Base class for training scene states. It holds the owning TrainingMain and the state to move to
 * next, which defaults to the shared final state. Every hook here is empty, so subclasses supply
 * the behaviour.
 */
namespace Star
{
	/// <summary>
	/// トレーニングステート.
	/// </summary>
	public class TrainingState : GameStateBase
	{
		public enum eState
		{
			Init = 0,
			Main,
			/// <summary>
			/// Shares STATE_FINAL's value, so leaving through it reaches CommonState_Final in
			/// TrainingMain.ChangeState.
			/// </summary>
			ShortCutJump = GameStateMain.STATE_FINAL,
		}

		protected TrainingMain m_Owner;
		/// <summary>
		/// 終了後に移るステート. 抜けるときは共通の終了ステート(ShortCutJump)
		/// </summary>
		protected int m_NextState = (int)eState.ShortCutJump;

		public TrainingState(TrainingMain owner)
		{
			m_Owner = owner;
		}

		public override int GetStateID()
		{
			// The base class reports -1 here and from OnStateUpdate; subclasses return real
			// values.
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
