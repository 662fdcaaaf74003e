/*
 * Serializable enemy row: resource, element, base stats, skill IDs, unique skill and AI ID.
 */
using System;

namespace Star
{
	[Serializable]
	public struct QuestEnemyListDB_Param
	{
		public int m_ID;
		public int m_ResourceID;
		public int m_Element;
		public int m_Hp;
		public int m_Atk;
		public int m_Mgc;
		public int m_Def;
		public int m_MDef;
		public int m_Spd;
		public int[] m_SkillIDs;
		public int m_UniqueSkillID;
		public int m_AIID;
	}
}
