/*
 * One serialized item row: ID, texts, rarity, type with its arguments, and sale amount.
 */
using System;

namespace Star
{
	[Serializable]
	public struct ItemListDB_Param
	{
		public int m_ID;
		public string m_Name;
		public string m_DetailText;
		public int m_Rare;
		public int m_Type;
		public int[] m_TypeArgs;
		public int m_SaleAmount;
	}
}
