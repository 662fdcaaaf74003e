/*
 * Serializable wave row: enemy IDs and levels, random group IDs and drop IDs.
 */
using System;

namespace Star
{
	[Serializable]
	public struct QuestWaveListDB_Param
	{
		public int m_ID;
		public int[] m_QuestEnemyIDs;
		public int[] m_QuestEnemyLvs;
		public int[] m_QuestRandomIDs;
		public int[] m_DropIDs;
	}
}
