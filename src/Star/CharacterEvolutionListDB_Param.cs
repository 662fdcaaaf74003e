/*
 * Serializable row for one evolution recipe: recipe type, source and destination character, amount
 * and item lists.
 */
using System;

namespace Star
{
	[Serializable]
	public struct CharacterEvolutionListDB_Param
	{
		public int m_RecipeID;
		public int m_RecipeType;
		public int m_SrcCharaID;
		public int m_DestCharaID;
		public int m_Amount;
		public int[] m_ItemIDs;
		public int[] m_ItemNums;
	}
}
