/*
 * Unity ScriptableObject asset holding ScheduleSetupDB_Param rows as serialized data.
 */
using UnityEngine;

namespace Star {
	public class ScheduleSetupDB : ScriptableObject 
	{
		//=======================================================================
		// 行動予定スケジュールセットアップ
		//=======================================================================
		public ScheduleSetupDB_Param[]	m_Params;

	};
}
