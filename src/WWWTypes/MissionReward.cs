/*
 * Data-only reward with type, number and count; unlike the other WWWTypes records, its field names
 * start with a capital.
 */
namespace WWWTypes
{
	/// <summary>
	/// ミッション報酬
	/// </summary>
	public class MissionReward
	{
		public int RewardType;
		public int RewardNo;
		public int RewardNum;
	}
}
