/*
 * One buff entry, keyed by m_ID, holding the buff rows it grants.
 */
using System;

namespace Star
{
	[Serializable]
	public struct TownObjectBuffDB_Param
	{
		public int m_ID;
		public TownObjectBuffDB_Data[] m_Datas;
	}
}
