/*
 * One serializable row giving a calendar day as separate year, month and day integers.
 */
using System;

namespace Star
{
	[Serializable]
	public struct ScheduleHolydayDB_Param
	{
		public int m_Year;
		public int m_Month;
		public int m_Day;
	}
}
