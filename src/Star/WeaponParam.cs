/*
 * Stats for one weapon instance. MngID and WeaponID both start at -1, so an instance that has not
 * been filled holds -1 in both.
 */
namespace Star
{
	/// <summary>
	/// 武器1本の能力値 (CharacterUtility.SetupWeaponParam / SetupDefaultWeaponParam が書く).
	/// </summary>
	public class WeaponParam
	{
		public long MngID = -1;
		public int WeaponID = -1;
		public int Lv;
		public int MaxLv;
		public long Exp;
		public eClassType ClassType;
		public int Cost;
		public int Atk;
		public int Mgc;
		public int Def;
		public int MDef;
		public SkillLearnData SkillLearnData;
	}
}
