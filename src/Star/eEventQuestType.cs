namespace Star
{
	/// <summary>
	/// イベントクエストの種類.
	/// </summary>
	public enum eEventQuestType
	{
		/// <summary>
		/// 曜日イベント.
		/// </summary>
		DayOfTheWeek,

		/// <summary>
		/// 挑戦イベント.
		/// </summary>
		Challenge,

		// 予備.
		Blank1,
		/// <summary>
		/// Blank1 and Blank2 are reserved slots that keep later values from shifting.
		/// </summary>
		Blank2,
	}
}
