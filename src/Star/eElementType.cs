namespace Star
{
	/// <summary>
	/// 属性の種類.
	/// </summary>
	public enum eElementType
	{
		/// <summary>
		/// Minus one marks no element, so the real elements count from zero and fit an array of
		/// size Num.
		/// </summary>
		None = -1,

		Fire = 0,          // 火.
		Water,             // 水.
		Earth,             //地.
		Wind,			   // 風.
		Moon,              //  月.
		Sun,               // 太陽.
		/// <summary>
		/// Num equals 6, the count of real elements, and is not an element itself.
		/// </summary>
		Num,
		MAX = Num
	}
}
