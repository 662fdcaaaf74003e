/*
 * Mission reward categories, numbered explicitly from Non at 0 through Gem at 6.
 */
namespace Star
{
	/// <summary>
	/// ミッション報酬カテゴリ
	/// </summary>
	public enum eMissionRewardCategory
	{
		Non = 0,
		Money = 1,
		Item = 2,
		KRRPoint = 3,
		Stamina = 4,
		Friendship = 5,
		Gem = 6,
	}
}
