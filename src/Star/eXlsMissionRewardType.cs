/*
 * Reward types numbered 0 to 6, with None as 0.
 */
namespace Star
{
	public enum eXlsMissionRewardType
	{
		None = 0,
		Money,
		Item,
		LimitedGem,
		Stamina,
		Friendship,
		KRRPoint,
	}
}
