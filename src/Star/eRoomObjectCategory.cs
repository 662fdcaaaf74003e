namespace Star
{
	/// <summary>
	/// 部屋オブジェクトのカテゴリ.
	/// </summary>
	public enum eRoomObjectCategory
	{
		/// <summary>
		/// The values follow declaration order from 0 up to Num.
		/// </summary>
		Desk = 0,			// 机.
		Chair,				// イス.
		Storage,			// 収納.
		Bedding,			// 寝具.
		Appliances,			// 家電.
		Goods,				// 雑貨.
		Hobby,				// 趣味.
		WallDecoration,		// 壁掛.
		Carpet,				// 床敷き.
		Screen,				// 壁紙.
		Floor,				// 床.
		/// <summary>
		/// Wall is a separate category from Screen.
		/// </summary>
		Wall,				// 壁紙B.
		Background,			// 背景.
		Msgboard,			// 掲示板.
		/// <summary>
		/// Num equals 14, the count of categories.
		/// </summary>
		Num
	}
}
