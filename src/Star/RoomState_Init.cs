/*
 * Runs the room's startup as a step machine that is polled each frame. Once GameSystem is
 * available, it starts additive loads of the room UI and shop-list child scenes and begins
 * building the room in the same frame. It activates both scenes only after both have loaded. It
 * moves to the main state once the builder has finished and UI initialization reports success.
 * Until then every update returns -1 to stay put.
 */
namespace Star
{
	/// <summary>
	/// 部屋の初期化: 部屋UIとショップUIを読み込み、ビルダーで部屋を組み立ててからMainへ
	/// </summary>
	public class RoomState_Init : GameStateBase
	{
		private enum eStep
		{
			/// <summary>
			/// In None, the switch matches no case, so updates do nothing and keep returning -1.
			/// </summary>
			None = -1,
			First = 0,
			LoadWait,
			BuilderWait,
		}

		private RoomMain m_Owner;
		private eStep m_Step = eStep.None;

		public RoomState_Init(RoomMain owner)
		{
			m_Owner = owner;
		}

		public override int GetStateID()
		{
			return RoomMain.STATE_INIT;
		}

		public override void OnStateEnter()
		{
			// Entering always restarts from First, so the loads and the builder start again on
			// each entry.
			m_Step = eStep.First;
		}

		public override void OnStateExit()
		{
		}

		public override void OnDispose()
		{
		}

		public override int OnStateUpdate()
		{
			SceneLoader loader = SingletonMonoBehaviour<SceneLoader>.Inst;
			switch (m_Step)
			{
			case eStep.First:
				// If GameSystem is not ready yet, the step is left unchanged and the check repeats
				// next frame.
				if (GameSystem.Inst != null && GameSystem.Inst.IsAvailable())
				{
					// The second argument is true for both loads; activation happens separately in
					// LoadWait.
					loader.AdditiveChildSceneAsync(SceneDefine.eChildSceneID.RoomUI, true);
					loader.AdditiveChildSceneAsync(SceneDefine.eChildSceneID.RoomShopListUI, true);
					m_Owner.InitializeBuilder();
					m_Step = eStep.LoadWait;
				}
				break;
			case eStep.LoadWait:
				// Both child scenes must be fully loaded before either is activated.
				if (loader.IsCompleteAdditiveChildScene(SceneDefine.eChildSceneID.RoomUI) && loader.IsCompleteAdditiveChildScene(SceneDefine.eChildSceneID.RoomShopListUI))
				{
					loader.ActivationChildScene(SceneDefine.eChildSceneID.RoomUI);
					loader.ActivationChildScene(SceneDefine.eChildSceneID.RoomShopListUI);
					m_Step = eStep.BuilderWait;
				}
				break;
			case eStep.BuilderWait:
				// The UI is set up only once the room is built, since its setup reads the room.
				if (!m_Owner.Builder.IsPreparing() && m_Owner.InitializeUI())
				{
					GameSystem.Inst.LoadingUI.Close();
					GameSystem.Inst.GlobalUI.Open();
					// The step goes back to None so any later update before the state switch does
					// nothing.
					m_Step = eStep.None;
					return RoomMain.STATE_MAIN;
				}
				break;
			}
			return -1;
		}

		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
		}
	}
}
