/*
 * A leader skill row: its ID and the array of its entries.
 */
using System;

namespace Star
{
	[Serializable]
	public struct LeaderSkillListDB_Param
	{
		public int m_ID;
		public LeaderSkillListDB_Data[] m_Datas;
	}
}
