/*
 * Runs the battle state: it waits until the game system is available, wakes BattleSystem once,
 * then polls until the battle has finished and switches to the result state.
 */
namespace Star
{
	// バトル中. 戦闘が終わったら結果へ.
	public class BattleState_Main : GameStateBase
	{
		private enum eStep
		{
			None = -1,
			First = 0,
			Main,
		}

		private BattleMain m_Owner;
		private eStep m_Step = eStep.None;

		public BattleState_Main(BattleMain owner)
		{
			m_Owner = owner;
		}

		public override int GetStateID()
		{
			return BattleMain.STATE_MAIN;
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
			m_Owner = null;
		}

		public override int OnStateUpdate()
		{
			switch (m_Step)
			{
				case eStep.First:
					// Stays in First and retries on the next frame until the global system exists
					// and reports itself available.
					if (GameSystem.Inst == null || !GameSystem.Inst.IsAvailable())
					{
						break;
					}
					m_Owner.System.SystemAwake();
					m_Step = eStep.Main;
					break;

				case eStep.Main:
					if (m_Owner.System.IsBattleFinished())
					{
						m_Step = eStep.None;
						return BattleMain.STATE_RESULT;
					}
					break;
			}
			// Returning -1 keeps the current state.
			return -1;
		}

		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
		}
	}
}
