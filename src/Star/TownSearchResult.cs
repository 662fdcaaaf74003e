/*
 * Holds one search answer, a move state and a target management ID, which ClearParam resets to
 * defaults.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 検索結果表示.
	/// </summary>
	public struct TownSearchResult
	{
		public eTownMoveState m_UpState;
		public long m_MoveTargetMngID;

		public void ClearParam()
		{
			m_UpState = eTownMoveState.NonPointMove;
			m_MoveTargetMngID = TownDefine.ROOM_ACCESS_MNG_ID;

		}
			
	}
}
