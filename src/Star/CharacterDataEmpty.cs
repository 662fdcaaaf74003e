/*
 * Represents a slot with no character: every getter of the wrapper base returns a neutral value,
 * so code can read a slot without checking whether it is filled. IDs are -1, enums are None, cost,
 * experience and friendship are 0, and level and max level are both 1. The skill getters return
 * null, so callers must check for null before using them.
 */
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// キャラクターのいない枠.
	/// </summary>
	public class CharacterDataEmpty : CharacterDataWrapperBase
	{
		public CharacterDataEmpty() : this(eCharacterDataType.Empty) { }

		/// <summary>
		/// Lets a subclass keep all the neutral values while reporting a different data type.
		/// </summary>
		protected CharacterDataEmpty(eCharacterDataType characterDataType) : base(characterDataType) { }

		public override long GetMngId() { return -1; }
		public override int GetCharaId() { return -1; }
		public override eCharaNamedType GetCharaNamedType() { return eCharaNamedType.None; }
		public override eClassType GetClassType() { return eClassType.None; }
		public override eElementType GetElementType() { return eElementType.None; }
		public override eRare GetRarity() { return eRare.None; }
		public override int GetCost() { return 0; }
		public override int GetLv() { return 1; }
		public override int GetMaxLv() { return 1; }
		public override long GetExp() { return 0; }
		public override int GetLimitBreak() { return 0; }
		public override int GetFriendship() { return 0; }
		public override int GetFriendshipMax() { return 0; }
		public override long GetFriendshipExp() { return 0; }
		public override SkillLearnData GetUniqueSkillLearnData() { return null; }
		public override List<SkillLearnData> GetClassSkillLearnDatas() { return null; }
	}
}
