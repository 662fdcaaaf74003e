namespace Star
{
	/// <summary>
	/// 部屋要求.
	/// </summary>
	public enum eRoomRequest
	{
		/// <summary>
		/// Values follow declaration order from 0, and CharaRelease is 4.
		/// </summary>
		ChangeModel = 0,	// 部屋に置かれたアイテムの要求.
		ChangeWall,			// 壁の変更.
		ChangeFloor,        // 床の変更.
		ChangeBG,           // 背景変更.
		CharaRelease        // キャラ格納.
	}
}
