/*
 * Final state of a scene's state machine. It asks the owning GameStateMain to destroy itself,
 * waits until that completes, then starts an async scene transit. The target is the owner's
 * NextTransitSceneID, else the scene for a selected global shortcut, else Town. OnStateUpdate
 * always returns -1, so this state never picks a next state itself; the scene change ends it.
 */
namespace Star
{
	/// <summary>
	/// 共通の終了ステート : オーナーを破棄してNextTransitSceneIDのシーンへ遷移する
	/// </summary>
	public class CommonState_Final : GameStateBase
	{
		private enum eStep
		{
			None = -1,
			Destroy = 0,
			DestroyWait,
			Transit,
		}

		private GameStateMain m_Owner;

		private eStep m_Step = eStep.None;

		public CommonState_Final(GameStateMain owner)
		{
			m_Owner = owner;
		}

		public override int GetStateID()
		{
			return (int)eCommonState.Final;
		}

		public override void OnStateEnter()
		{
			m_Step = eStep.Destroy;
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
				case eStep.Destroy:
					// Destroy is issued once; later frames only poll IsCompleteDestroy.
					m_Owner.Destroy();
					m_Step = eStep.DestroyWait;
					break;

				case eStep.DestroyWait:
					if (m_Owner.IsCompleteDestroy())
					{
						m_Step = eStep.Transit;
					}
					break;

				case eStep.Transit:
					{
						// 遷移先の指定が無ければホームへ
						SceneDefine.eSceneID sceneID = m_Owner.NextTransitSceneID;
						// ショートカットで終わったならその行き先へ
						if (sceneID == SceneDefine.eSceneID.None && GameSystem.Inst.GlobalUI.IsSelectedShortCut)
						{
							sceneID = GetShortCutSceneID(GameSystem.Inst.GlobalUI.SelectedShortCutButton);
							// The shortcut is cleared once consumed, so a later transit does not
							// apply it again.
							GameSystem.Inst.GlobalUI.ResetSelectedShortCut();
						}
						if (sceneID == SceneDefine.eSceneID.None)
						{
							sceneID = SceneDefine.eSceneID.Town;
						}
						SceneLoader.Inst.TransitSceneAsync(sceneID);
						// None matches no case, so later updates do nothing and the transit is
						// never requested twice.
						m_Step = eStep.None;
					}
					break;
			}
			return -1;
		}

		/// <summary>
		/// ショートカットボタンの行き先. ライブラリと強化はメニュー/編成の中の画面から始める
		/// </summary>
		private static SceneDefine.eSceneID GetShortCutSceneID(UI.Global.GlobalUI.eShortCutButton button)
		{
			GameGlobalParameter param = GameSystem.Inst.GlobalParam;
			// All three flags are written on every call, so choosing one shortcut clears flags
			// left by another. Only Library sets the back-to-home flag.
			param.IsMenuBackToHome = button == UI.Global.GlobalUI.eShortCutButton.Library;
			param.IsMenuLibraryStart = button == UI.Global.GlobalUI.eShortCutButton.Library;
			param.IsMenuUpgradeStart = button == UI.Global.GlobalUI.eShortCutButton.Upgrade;
			switch (button)
			{
				case UI.Global.GlobalUI.eShortCutButton.Edit:
				case UI.Global.GlobalUI.eShortCutButton.Upgrade:
					return SceneDefine.eSceneID.Edit;
				case UI.Global.GlobalUI.eShortCutButton.Shop:
					return SceneDefine.eSceneID.Shop;
				case UI.Global.GlobalUI.eShortCutButton.Present:
					return SceneDefine.eSceneID.Present;
				case UI.Global.GlobalUI.eShortCutButton.Library:
				case UI.Global.GlobalUI.eShortCutButton.Menu:
					return SceneDefine.eSceneID.Menu;
				case UI.Global.GlobalUI.eShortCutButton.Common:
					return SceneDefine.eSceneID.Quest;
			}
			// Buttons not listed give None, which the caller turns into Town.
			return SceneDefine.eSceneID.None;
		}

		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
		}
	}
}
