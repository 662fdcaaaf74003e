namespace WWWTypes
{
	/// <summary>
	/// 所持アイテム
	/// </summary>
	public class PlayerItemSummary
	{
		public int id;
		public int amount;
	}
}
