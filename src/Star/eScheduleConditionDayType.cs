namespace Star
{
	/// <summary>
	/// スケジュール経過条件(曜日).
	/// </summary>
	public enum eScheduleConditionDayType
	{
		/// <summary>
		/// Minus one marks no day condition, and weekday is 0.
		/// </summary>
		None = -1,

		Weekday = 0,    // 平日.
		Holiday,        // 休日.
	}
}
