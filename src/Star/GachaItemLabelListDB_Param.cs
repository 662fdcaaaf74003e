/*
 * One serialized row: an item ID and two resource path strings.
 */
using System;

namespace Star
{
	[Serializable]
	public struct GachaItemLabelListDB_Param
	{
		public int m_ItemID;
		public string m_ResourcePath0;
		public string m_ResourcePath1;
	}
}
