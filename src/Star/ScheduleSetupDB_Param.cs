/*
 * One serializable schedule setup row: ID and content, build priority, type and percentage,
 * holiday and week fields, make point, start and end time and life ranges, and tags.
 */
using System;

namespace Star
{
	[Serializable]
	public struct ScheduleSetupDB_Param
	{
		public int m_ID;
		public int m_Content;
		public ushort m_BuildPriority;
		public int m_BuildType;
		public short m_BuildUpPer;
		public ushort m_Holyday;
		public ushort m_Week;
		public ushort m_MakePoint;
		public int m_StartTime;
		public int m_EndTime;
		public int m_StartLife;
		public int m_EndLife;
		public int m_ScheduleTagSelf;
		public int m_ScheduleTagOther;
	}
}
