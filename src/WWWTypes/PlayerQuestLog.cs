/*
 * Quest log entry with an order receive ID, quest ID, state and clear rank.
 */
namespace WWWTypes
{
	/// <summary>
	/// クエストログ
	/// </summary>
	public class PlayerQuestLog
	{
		public long orderReceiveId;
		public int questId;
		public int state;
		public int clearRank;
	}
}
