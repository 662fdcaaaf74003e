/*
 * Data-only owned character; its three skills are separate numbered level and experience fields
 * rather than an array.
 */
namespace WWWTypes
{
	/// <summary>
	/// 所持キャラクター
	/// </summary>
	public class PlayerCharacter
	{
		public long managedCharacterId;
		public int characterId;
		public int level;
		public long exp;
		public int levelLimit;
		public int levelBreak;
		public int skillLevel1;
		public long skillExp1;
		public int skillLevel2;
		public long skillExp2;
		public int skillLevel3;
		public long skillExp3;
		public int shown;
	}
}
