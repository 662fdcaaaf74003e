namespace WWWTypes
{
	/// <summary>
	/// 武器
	/// </summary>
	public class Weapon
	{
		public int id;
	}
}
