/*
 * Acts as the scene root: it hides the global UI on Start, enters the main battle state, and
 * forwards Update and LateUpdate to BattleSystem every frame. ChangeState builds the state object
 * for the chosen ID, and Destroy and IsCompleteDestroy pass teardown to BattleSystem.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// バトルシーンのメイン. バトル(BattleState_Main)の後に結果(BattleState_Result)へ進み、クエストへ戻る.
	/// </summary>
	public class BattleMain : GameStateMain
	{
		public const int STATE_MAIN = 1;
		public const int STATE_RESULT = 2;

		[SerializeField]
		private BattleSystem m_System;
		public BattleSystem System { get { return m_System; } }

		private void Start()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Close();
			SetNextState(STATE_MAIN);
		}

		protected override void Update()
		{
			// base.Update runs the state machine before the battle system ticks.
			base.Update();
			m_System.SystemUpdate();
		}

		private void LateUpdate()
		{
			m_System.SystemLateUpdate();
		}

		public override GameStateBase ChangeState(int stateID)
		{
			switch (m_NextStateID)
			{
				case STATE_MAIN:
					return new BattleState_Main(this);
				case STATE_RESULT:
					return new BattleState_Result(this);
				case STATE_FINAL:
					return new CommonState_Final(this);
			}
			// An unknown ID produces no state.
			return null;
		}

		public override void Destroy()
		{
			m_System.SystemDestory();
		}

		public override bool IsCompleteDestroy()
		{
			return m_System.IsComplteDestory();
		}
	}
}
