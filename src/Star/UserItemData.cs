namespace Star
{
	/// <summary>
	/// 所持アイテム1種 (WWWTypes.PlayerItemSummary から).
	/// </summary>
	public class UserItemData
	{
		public int ItemID;
		public int ItemNum;
	}
}
