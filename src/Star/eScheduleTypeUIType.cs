namespace Star
{
	/// <summary>
	/// スケジュールの種類.
	/// </summary>
	public enum eScheduleTypeUIType
	{
		/// <summary>
		/// Non is 0, so a UI type read with nothing set falls here.
		/// </summary>
		Non = 0,
		Sleep,
		Room,
		Office,
		Town,
		System,
	}
}
