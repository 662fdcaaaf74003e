/*
 * Unity ScriptableObject asset holding ScheduleHolydayDB_Param rows as serialized data.
 */
using UnityEngine;

namespace Star {
	public class ScheduleHolydayDB : ScriptableObject 
	{
		//=======================================================================
		// 行動予定実行テーブル
		//=======================================================================
		public ScheduleHolydayDB_Param[] m_Params;
	};
}
