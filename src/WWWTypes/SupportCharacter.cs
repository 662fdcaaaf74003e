/*
 * Data-only support character holding character level, skill levels and named level, plus weapon
 * ID, weapon level and weapon skill level, all as flat fields.
 */
namespace WWWTypes
{
	/// <summary>
	/// フレンドのサポートキャラクター
	/// </summary>
	public class SupportCharacter
	{
		public long managedCharacterId;
		public int characterId;
		public int level;
		public int levelBreak;
		public long exp;
		public int skillLevel1;
		public int skillLevel2;
		public int skillLevel3;
		public int namedLevel;
		public int weaponId;
		public int weaponLevel;
		public int weaponSkillLevel;
	}
}
