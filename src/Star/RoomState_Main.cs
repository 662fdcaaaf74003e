namespace Star
{
	/// <summary>
	/// 部屋のメイン: 操作はRoomMainが受け持ち、ここは遷移先が決まったらUIを閉じて終了ステートへ移る
	/// </summary>
	public class RoomState_Main : GameStateBase
	{
		private RoomMain m_Owner;
		private bool m_IsExit;
		private bool m_IsPlayOut;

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
			if (!m_IsExit && m_Owner.NextSceneID != SceneDefine.eSceneID.None)
			{
				m_Owner.NextTransitSceneID = m_Owner.NextSceneID;
				m_IsExit = true;
			}
			if (m_IsExit)
			{
				// 閉じ始めるのは一度だけ (閉じ終えたUIを毎フレーム開き直さない)
				if (!m_IsPlayOut)
				{
					m_Owner.RoomUI.PlayOut();
					m_IsPlayOut = true;
				}
				if (m_Owner.RoomUI.IsMenuEnd())
				{
					return GameStateMain.STATE_FINAL;
				}
			}
			return -1;
		}

		/// <summary>戻るボタンで街へ(ショートカットなら行き先はショートカット側が決める)</summary>
		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			if (!isCallFromShortCut)
			{
				m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Town;
			}
			m_IsExit = true;
		}
	}
}
