/*
 * Gold and gem are long, plus three item ID and amount pairs.
 */
namespace WWWTypes
{
	/// <summary>
	/// クエスト報酬
	/// </summary>
	public class QuestReward
	{
		public long gold;
		public long gem;
		public int itemId1;
		public int amount1;
		public int itemId2;
		public int amount2;
		public int itemId3;
		public int amount3;
	}
}
