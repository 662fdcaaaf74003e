namespace WeaponRequestTypes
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
		/// 武器ID
		/// </summary>
		public string weaponId;
	}
}
