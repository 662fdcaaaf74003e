namespace WWWTypes
{
	/// <summary>
	/// ログインボーナスの品
	/// </summary>
	public class BonusItem
	{
		public int type;
		public int objId;
		public int amount;
	}
}
