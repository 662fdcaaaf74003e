/*
 * One growth-table row: the table ID, the level the row starts at, and a float multiplier for each
 * stat.
 */
using System;

namespace Star
{
	[Serializable]
	public struct CharacterParamGrowthListDB_Param
	{
		public int m_ID;
		public int m_Lv;
		public float m_Hp;
		public float m_Atk;
		public float m_Mgc;
		public float m_Def;
		public float m_MDef;
		public float m_Spd;
		public float m_Luck;
	}
}
