namespace WeaponRecipeRequestTypes
{

	/// <summary>
	/// Getall用引数
	/// </summary>
	public class Getall
	{
	}

	/// <summary>
	/// Get用引数
	/// </summary>
	public class Get
	{
		/// <summary>
		/// 武器レシピID
		/// </summary>
		public string weaponId;
	}
}
