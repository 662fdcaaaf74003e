/*
 * One serializable schedule name row: an ID and tag name, a display name and colour, flags, and
 * int arrays of message, result and wake-up numbers.
 */
using System;

namespace Star
{
	[Serializable]
	public struct ScheduleNameDB_Param
	{
		public int m_ID;
		public string m_TagName;
		public string m_DisplayName;
		public int m_DisplayColor;
		public int m_Flags;
		public int[] m_BaseMessage;
		public int[] m_SpMessage;
		public int[] m_GroupWakeUp;
		public int[] m_ResultBaseNo;
		public int[] m_WakeBaseUp;
		public int[] m_ResultSpNo;
		public int[] m_WakeSpUp;
		public int[] m_DropResultNo;
		public int[] m_DropWakeUp;
		public float m_DropMakeWakeUp;
		public int m_LiinkNo;
	}
}
