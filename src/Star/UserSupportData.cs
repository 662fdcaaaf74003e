/*
 * Plain data for one support character. IDs default to -1 and levels to 1, while ClassSkillLvs
 * stays null until assigned.
 */
namespace Star
{
	/// <summary>
	/// フレンドやゲストが出しているサポートキャラクター1体 (WWWTypes.SupportCharacter から).
	/// </summary>
	public class UserSupportData
	{
		public long MngID = -1;
		public int CharaID = -1;
		public int Lv = 1;
		public int MaxLv = 1;
		public long Exp;
		public int LimitBreak;
		public int UniqueSkillLv = 1;
		public int[] ClassSkillLvs;
		public int FriendShip;
		public int WeaponID = -1;
		public int WeaponLv = 1;
		public int WeaponSkillLv = 1;
	}
}
