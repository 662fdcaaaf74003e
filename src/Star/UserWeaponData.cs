namespace Star
{
	/// <summary>
	/// 所持武器1本 (WWWTypes.PlayerWeapon から).
	/// </summary>
	public class UserWeaponData
	{
		public long MngID;
		public WeaponParam Param = new WeaponParam();
	}
}
