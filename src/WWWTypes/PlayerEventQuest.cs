/*
 * Wraps an EventQuest with total and daily order counts and a clear rank.
 */
namespace WWWTypes
{
	/// <summary>
	/// プレイヤーのイベントクエスト
	/// </summary>
	public class PlayerEventQuest
	{
		public EventQuest eventQuest;
		public int orderTotal;
		public int orderDaily;
		public int clearRank;
	}
}
