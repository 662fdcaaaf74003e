/*
 * Keeps the schedule setup database and the holiday table as static resources. DatabaseSetUp
 * creates and queues both only when the first is missing. IsSetUp reads both statics, so it needs
 * DatabaseSetUp first, and it is true once both report active. DatabaseRelease releases and clears
 * each one.
 */
using UnityEngine;

namespace Star
{
	public class ScheduleDataBase
	{
		public static ScheduleSetUpDataBase		ms_ScheduleDataBase;
		public static ScheduleHolydayCheck		ms_ScheduleHolyday;

		public static void DatabaseSetUp()
		{
			if( ms_ScheduleDataBase == null )
			{
				ms_ScheduleDataBase = new ScheduleSetUpDataBase();
				ms_ScheduleDataBase.LoadResInManager( "Prefab/FldDB/ScheduleSetUpDatabase" , ".asset" );
				ms_ScheduleHolyday = new ScheduleHolydayCheck();
				ms_ScheduleHolyday.LoadResInManager( "Prefab/FldDB/ScheduleHolyDay" , ".asset" );
			}
		}

		public static bool IsSetUp()
		{
			return ( ms_ScheduleDataBase.m_Active && ms_ScheduleHolyday.m_Active );
		}

		public static void DatabaseRelease()
		{
			if( ms_ScheduleDataBase != null )
			{
				ms_ScheduleDataBase.Release();
			}

			ms_ScheduleDataBase = null;

			if( ms_ScheduleHolyday != null )
			{
				ms_ScheduleHolyday.Release();
			}
			ms_ScheduleHolyday = null;
		}

		public static ScheduleSetUpDataBase GetScheduleSetUpDB()
		{
			return	ms_ScheduleDataBase;
		}

		public static ScheduleHolydayCheck GetScheduleHolyday()
		{
			return	ms_ScheduleHolyday;
		}
	}
}
