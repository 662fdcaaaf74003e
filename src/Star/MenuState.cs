/*
 * Base menu state that holds the owning MenuMain. Every hook is a no-op and OnStateUpdate returns
 * -1, so a state that overrides nothing never moves on.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// メニューシーンのステート基底
	/// </summary>
	public class MenuState : GameStateBase
	{
		/// <summary>
		/// MenuMainのステートID. MAINはTOPと同じ, SHORT_CUT_JUMPは終了ステート.
		/// </summary>
		public enum STATE
		{
			INIT = 0,
			TOP = 1,
			MAIN = TOP,
			USER_INFOMATION = 2,
			FRIEND = 3,
			LIBRARY = 4,
			HELP = 5,
			OPTION = 6,
			NOTIFICATION = 7,
			SUPPORT = 8,
			PURCHASE_HISTORY = 9,
			PLAYER_MOVE_CONFIGURATION = 10,
			LIBRARY_TITLE = 12,
			LIBRARY_EVENT = 13,
			LIBRARY_ORIGINAL_CHARA = 14,
			/// <summary>
			/// Shares eCommonState.Final with STATE_FINAL, so returning it ends the scene through
			/// CommonState_Final in MenuMain.
			/// </summary>
			SHORT_CUT_JUMP = eCommonState.Final,
		}

		protected MenuMain m_Owner = null;

		/// <summary>
		/// -1で遷移無し
		/// </summary>
		protected int m_NextState = -1;

		public MenuState(MenuMain owner)
		{
			// Stored so subclasses can reach the menu scene.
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
