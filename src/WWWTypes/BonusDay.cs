namespace WWWTypes
{
	/// <summary>
	/// ログインボーナスの1日分
	/// </summary>
	public class BonusDay
	{
		public int iconId;
		public BonusItem[] bonusItems;
	}
}
