namespace Star
{
	/// <summary>
	/// ミッション期間.
	/// </summary>
	public enum eMissionCategory
	{
		/// <summary>
		/// Minus one marks no category, so the period categories index from 0 up to Max.
		/// </summary>
		None = -1,
		Day = 0,  // 24時間
		Week = 1,  // 1週間
		Unlock = 2,  // 開放
		Event = 3,  //イベント
		/// <summary>
		/// Max equals 4, the count of real categories.
		/// </summary>
		Max = 4
	}
}
