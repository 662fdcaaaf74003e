/*
 * Runs the training scene as a state machine. Start requests Init, and ChangeState builds the
 * state object for the pending next state ID: Init, Main, or the shared final state.
 */
namespace Star
{
	/// <summary>
	/// トレーニング(修行の館)シーンのメイン.
	/// </summary>
	public class TrainingMain : GameStateMain
	{
		/// <summary>Initで読み込むNPC表示. MainでトレーニングUIに渡す</summary>
		[System.NonSerialized]
		public Star.UI.NPCCharaDisplayUI m_NpcUI;

		private void Start()
		{
			SetNextState((int)TrainingState.eState.Init);
		}

		public override GameStateBase ChangeState(int stateID)
		{
			switch (m_NextStateID)
			{
			case (int)TrainingState.eState.Init:
				return new TrainingState_Init(this);
			case (int)TrainingState.eState.Main:
				return new TrainingState_Main(this);
			case GameStateMain.STATE_FINAL:
				return new CommonState_Final(this);
			}
			// Any other ID yields null.
			return null;
		}
	}
}
