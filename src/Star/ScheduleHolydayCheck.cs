/*
 * Classifies a time as a holiday or not. It returns 1 when the date is listed in the holiday table
 * or falls on a Saturday or Sunday, and 0 otherwise.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

namespace Star 
{
	public class ScheduleHolydayCheck : IDataBaseResource
	{
		//データベース
		private ScheduleHolydayDB			m_Database;
		
		public override void SetUpResource( UnityEngine.Object pdataobj )
		{
			m_Database = pdataobj as ScheduleHolydayDB;
		}

		public int GetSecToHolydayType( long ftimesec )
		{
			DateTime ttime;
			int index, max;
			bool getf;
			int rettype = 0;

			// Multiplying by 10,000,000 turns seconds into 100-nanosecond ticks, the unit DateTime
			// counts in.
			ttime = ScheduleTimeUtil.ChangeBaseTimeToDateTime( ftimesec * 1000 * 1000 * 10 );

			// m_Database is set by SetUpResource, so the table must be loaded before this runs.
			max = m_Database.m_Params.Length;
			getf = false;

			int tyear, tmonth, tday;
			tyear = ttime.Year;
			tmonth = ttime.Month;
			tday = ttime.Day;

			for( index = 0 ; index < max ; index++ )
			{
				if( m_Database.m_Params[ index ].m_Year  == tyear
				 && m_Database.m_Params[ index ].m_Month == tmonth
				 && m_Database.m_Params[ index ].m_Day	 == tday )
				{
					rettype = 1;
					getf = true;
					break;
				}
			}

			if( getf == false )
			{
				switch( ttime.DayOfWeek )
				{
				case DayOfWeek.Monday:
				case DayOfWeek.Tuesday:
				case DayOfWeek.Wednesday:
				case DayOfWeek.Thursday:
				case DayOfWeek.Friday:
					break;
				case DayOfWeek.Sunday:
				case DayOfWeek.Saturday:
					rettype = 1;
					break;
				}
			}
			return	rettype;
		}

	}

}
