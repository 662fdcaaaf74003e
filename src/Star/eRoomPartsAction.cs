namespace Star
{
	/// <summary>
	/// 部屋の小物アクション.
	/// </summary>
	public enum eRoomPartsAction
	{
		/// <summary>
		/// Bind follows Move with value 1.
		/// </summary>
		Move = 0,
		Bind,
	}
}
