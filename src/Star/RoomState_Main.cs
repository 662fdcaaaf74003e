/*
 * Keeps the room's main state waiting for an exit request, which comes either from RoomMain
 * setting NextSceneID or from the back button. On entering, it hooks the global back button and
 * sets up the UI and the tutorial step. An exit plays the room UI out and finishes the state once
 * that menu reports it has ended.
 */
namespace Star
{
	/// <summary>
	/// 部屋のメイン: 操作はRoomMainが受け持ち、ここは遷移先が決まったらUIを閉じて終了ステートへ移る
	/// </summary>
	public class RoomState_Main : GameStateBase
	{
		private RoomMain m_Owner;
		/// <summary>
		/// This latches once set, so the out animation is started once and later frames only poll
		/// for its end.
		/// </summary>
		private bool m_IsExit;

		public RoomState_Main(RoomMain owner)
		{
			m_Owner = owner;
		}

		public override int GetStateID()
		{
			return RoomMain.STATE_MAIN;
		}

		public override void OnStateEnter()
		{
			GameSystem.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
			m_Owner.SetupUIOnRoomStart();
			// The UI is set up on room start before the tutorial step is refreshed.
			m_Owner.RefreshTutorialStep();
		}

		public override void OnStateExit()
		{
		}

		public override void OnDispose()
		{
		}

		public override int OnStateUpdate()
		{
			// The !m_IsExit guard makes the NextSceneID copy and PlayOut happen only on the first
			// frame a destination appears.
			if (!m_IsExit && m_Owner.NextSceneID != SceneDefine.eSceneID.None)
			{
				m_Owner.NextTransitSceneID = m_Owner.NextSceneID;
				m_IsExit = true;
				m_Owner.RoomUI.PlayOut();
			}
			if (m_IsExit)
			{
				// UI は一度だけ閉じ始める (毎フレーム閉じ直すと閉じ終わりに届かない)
				if (m_Owner.RoomUI.IsMenuEnd())
				{
					// The final state is reached only after the room UI's out animation ends.
					return GameStateMain.STATE_FINAL;
				}
			}
			return -1;
		}

		/// <summary>戻るボタンはショップの一覧が開いていればそれを閉じ、家具の選択・移動・設置中はそれをやめ、でなければ街へ(ショートカットなら行き先はショートカット側が決める)</summary>
		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			// Passing true also finds the window when it is inactive, so the open check works
			// while it is hidden.
			Star.UI.Room.RoomObjListWindow shopList = m_Owner.ShopUI.gameObject.GetComponentInChildren<Star.UI.Room.RoomObjListWindow>(true);
			if (!isCallFromShortCut && shopList.IsOpenOrIn())
			{
				shopList.OnClickCloseButtonCallBack();
				return;
			}
			// OnClickBackButtonInStep returns true when it used up the press, and then the room
			// stays open.
			if (!isCallFromShortCut && m_Owner.OnClickBackButtonInStep())
			{
				return;
			}
			if (!isCallFromShortCut)
			{
				m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Town;
			}
			m_IsExit = true;
			m_Owner.RoomUI.PlayOut();
		}
	}
}
