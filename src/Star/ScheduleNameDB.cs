/*
 * Unity ScriptableObject asset holding ScheduleNameDB_Param rows as serialized data.
 */
using UnityEngine;

namespace Star
{
	public class ScheduleNameDB : ScriptableObject 
	{

	    //=======================================================================
	    // 行動予定名テーブル
	    //=======================================================================
	    public ScheduleNameDB_Param[] m_Params;
	};
}
