/*
 * Holds one character's identity, level, stats and learned skills. CharacterUtility fills it
 * either from the character and growth tables or from a quest enemy row. The -1 defaults mark IDs
 * that have not been set, and level starts at 1.
 */
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// キャラクター1体のパラメータ (CharacterUtilityが設定する)
	/// </summary>
	public class CharacterParam
	{
		public long MngID { get; set; } = -1;
		public int CharaID { get; set; } = -1;
		public eCharaNamedType NamedType { get; set; } = eCharaNamedType.None;
		public eRare RareType { get; set; }
		public eClassType ClassType { get; set; }
		public eElementType ElementType { get; set; }

		public int Lv { get; set; } = 1;
		public int MaxLv { get; set; } = 1;
		public long Exp { get; set; }
		public int LimitBreak { get; set; }
		public int Cost { get; set; }

		public int Hp { get; set; }
		public int Atk { get; set; }
		public int Mgc { get; set; }
		public int Def { get; set; }
		public int MDef { get; set; }
		public int Spd { get; set; }
		public int Luck { get; set; }

		public int AIID { get; set; } = -1;
		public int LeaderSkillID { get; set; } = -1;

		public SkillLearnData UniqueSkillLearnData { get; set; }
		/// <summary>
		/// Starts as an empty list that quest enemy setup appends to, so a reused instance keeps
		/// its earlier entries.
		/// </summary>
		public List<SkillLearnData> ClassSkillLearnDatas { get; set; } = new List<SkillLearnData>();
	}
}
