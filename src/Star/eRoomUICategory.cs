namespace Star
{
	/// <summary>
	/// 部屋のカテゴリ.
	/// </summary>
	public enum eRoomUICategory
	{
		/// <summary>
		/// CharaView follows with value 1.
		/// </summary>
		CharaTouch = 0,
		CharaView,
	}
}
