/*
 * One serialized recipe row, found by m_ID or m_WeaponID in WeaponRecipeListDB_Ext.
 */
using System;

namespace Star
{
	[Serializable]
	public struct WeaponRecipeListDB_Param
	{
		public int m_ID;
		public int m_WeaponID;
		public int m_Amount;
		public int[] m_ItemIDs;
		public int[] m_ItemNums;
	}
}
