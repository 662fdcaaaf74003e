/*
 * Plain integer constants rather than an enum: 0 for no holiday and 1 for holiday.
 */
namespace Star
{
	/// <summary>ScheduleHolydayCheck.GetSecToHolydayTypeの返す値</summary>
	public static class eHolidayType
	{
		public const int NO_HOLIDAY = 0;
		public const int HOLIDAY = 1;
	}
}
