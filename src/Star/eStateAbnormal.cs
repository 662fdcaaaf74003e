namespace Star
{
	/// <summary>
	/// 状態異常の種類.
	/// </summary>
	public enum eStateAbnormal
	{

		/// <summary>
		/// 混乱.
		/// </summary>
		Confusion = 0,

		/// <summary>
		/// 麻痺.
		/// </summary>
		Paralysis,

		/// <summary>
		/// 毒.
		/// </summary>
		Poison,

		/// <summary>
		/// 弱体化.
		/// </summary>
		Bearish,

		/// <summary>
		/// 睡眠.
		/// </summary>
		Sleep,

		/// <summary>
		/// 不幸.
		/// </summary>
		Unhappy,

		/// <summary>
		/// 沈黙.
		/// </summary>
		Silence,

		/// <summary>
		/// 孤立.
		/// </summary>
		Isolation,

		/// <summary>
		/// 種類数.
		/// </summary>
		Num
	}
}
