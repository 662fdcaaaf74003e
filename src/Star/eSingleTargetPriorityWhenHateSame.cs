namespace Star
{
	/// <summary>
	/// 同一ヘイト時のシングルターゲット優先順位.
	/// </summary>
	public enum eSingleTargetPriorityWhenHateSame
	{
		/// <summary>
		/// [ABC]
		/// </summary>
		ABC = 0,

		/// <summary>
		/// [CBA]
		/// </summary>
		CBA = 1,
	}
}
