using UnityEngine;

namespace Star
{
	/// <summary>
	/// クエストステート.
	/// </summary>
	public class QuestState : GameStateBase
	{
		protected QuestMain m_Owner;
		/// <summary>
		/// -1 means stay in the current state; OnStateUpdate returns it until a step finishes.
		/// </summary>
		protected int m_NextState = -1;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="owner">オーナー.</param>
		public QuestState( QuestMain owner )
		{
			m_Owner = owner;
		}

		//=============================================================================
		/**
		 * @brief   ステートIDの取得.
		 * @return  ステートID.
		 */
		public override int GetStateID()
		{
			// The base class has no state of its own; each subclass returns its QuestMain state
			// constant.
			return -1;
		}

		///@brief GameStateBaseからのオーバーライド関数.
		public override void OnStateEnter()
		{
		}

		///@brief GameStateBaseからのオーバーライド関数.
		public override void OnStateExit()
		{
		}

		///@brief GameStateBaseからのオーバーライド関数.
		public override void OnDispose()
		{
		}

		///@brief GameStateBaseからのオーバーライド関数.
		public override int OnStateUpdate()
		{
			return -1;
		}

		///@brief GameStateBaseからのオーバーライド関数.
		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
		}
	}
}
