/*
 * Master row for one character: its ID and name, named type, rarity, class and element stored as
 * ints, cost, resource and part IDs, initial level cap and stats, growth table, skills and
 * limit-break recipe.
 */
using System;

namespace Star
{
	[Serializable]
	public struct CharacterListDB_Param
	{
		public int m_CharaID;
		public string m_Name;
		public int m_NamedType;
		public int m_Rare;
		public int m_Class;
		public int m_Element;
		public int m_Cost;
		public int m_ResourceID;
		public int m_HeadID;
		public int m_BodyID;
		public int m_InitLimitLv;
		public int m_InitHp;
		public int m_InitAtk;
		public int m_InitMgc;
		public int m_InitDef;
		public int m_InitMDef;
		public int m_InitSpd;
		public int m_InitLuck;
		public int m_GrowthTableID;
		public int m_CharaSkillID;
		/// <summary>
		/// sbyte limits this table ID to the range -128 to 127.
		/// </summary>
		public sbyte m_CharaSkillExpTableID;
		public int m_SkillLimitLv;
		public int[] m_ClassSkillIDs;
		public sbyte[] m_ClassSkillExpTableIDs;
		public int m_LimitBreakRecipeID;
	}
}
