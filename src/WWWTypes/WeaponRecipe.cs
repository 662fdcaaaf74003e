namespace WWWTypes
{
	/// <summary>
	/// 武器レシピ
	/// </summary>
	public class WeaponRecipe
	{
		public int id;
		public int weaponId;
	}
}
