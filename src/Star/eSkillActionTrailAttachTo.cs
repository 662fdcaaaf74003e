/*
 * Weapon side a trail attaches to: left is 0, right is 1.
 */
namespace Star
{
	public enum eSkillActionTrailAttachTo
	{
		WeaponLeft = 0,		// 武器左.
		WeaponRight,        // 武器右.
	}
}
