/*
 * Owned weapon with level, experience, and one skill level with its experience.
 */
namespace WWWTypes
{
	/// <summary>
	/// 所持武器
	/// </summary>
	public class PlayerWeapon
	{
		public long managedWeaponId;
		public int weaponId;
		public int level;
		public long exp;
		public int skillLevel;
		public long skillExp;
	}
}
