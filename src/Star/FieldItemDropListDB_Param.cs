/*
 * One drop list row: an ID with arrays of categories, object IDs and counts.
 */
using System;

namespace Star
{
	[Serializable]
	public struct FieldItemDropListDB_Param
	{
		public int m_ID;
		public int[] m_Category;
		public int[] m_ObjectID;
		public int[] m_Num;
	}
}
