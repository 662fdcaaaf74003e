namespace Star
{
	/// <summary>
	/// ログインボーナスの種別.
	/// </summary>
	public enum eLoginBonusType
	{
		/// <summary>
		/// The values follow declaration order from 0, so inserting a member renumbers the later
		/// ones.
		/// </summary>
		Normal,     // 通常ログインボーナス.
		Event,      // イベントログインボーナス.
		Total,      // 累計ログインボーナス.
	}
}
