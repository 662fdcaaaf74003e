/*
 * Limit-break recipe row with array fields for level-cap and skill-level-cap increases, amounts,
 * three item ID and count lists, and title item counts.
 */
using System;

namespace Star
{
	[Serializable]
	public struct CharacterLimitBreakListDB_Param
	{
		public int m_RecipeID;
		public int[] m_CharaMaxLvUps;
		public int[] m_SkillMaxLvUps;
		public int[] m_Amounts;
		public int[] m_ItemIDs_1;
		public int[] m_ItemNums_1;
		public int[] m_ItemIDs_2;
		public int[] m_ItemNums_2;
		public int[] m_ItemIDs_3;
		public int[] m_ItemNums_3;
		public int[] m_TitleItemNums;
	}
}
