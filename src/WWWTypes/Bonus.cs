/*
 * Data-only login bonus record with its days held as a BonusDay array.
 */
namespace WWWTypes
{
	/// <summary>
	/// ログインボーナス
	/// </summary>
	public class Bonus
	{
		public int type;
		public int bonusId;
		public int dayIndex;
		public BonusDay[] bonusDays;
	}
}
