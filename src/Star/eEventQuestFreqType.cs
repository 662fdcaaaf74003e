namespace Star
{
	/// <summary>
	/// 開催タイプ.
	/// </summary>
	public enum eEventQuestFreqType
	{
		/// <summary>
		/// Zero means no repeat interval, so unset data reads as None.
		/// </summary>
		None = 0,
		EveryYear,  // 毎年.
		Monthly,    // 毎月.
		Weekly,     // 毎週.
		EveryDay    // 毎日.
	}
}
