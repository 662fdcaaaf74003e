/*
 * Base for room request commands; CalcRequest reports completion, and this default finishes at
 * once.
 */
using UnityEngine;

namespace Star
{
	public class IRoomEventCommand
	{
		public eRoomRequest m_Type;
		public bool m_Enable;

		public IRoomEventCommand()
		{
		}

		/// <summary>
		/// リクエスト計算
		/// </summary>
		/// <returns>response complete</returns>
		public virtual bool CalcRequest( RoomBuilder pbuild )
		{
			return true;
		}
	}
}
