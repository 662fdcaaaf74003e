/*
 * Serializable random group: a count plus candidate enemies, levels, probabilities and drops.
 */
using System;

namespace Star
{
	[Serializable]
	public struct QuestWaveRandomListDB_Param
	{
		public int m_ID;
		public int m_Num;
		public int[] m_QuestEnemyIDs;
		public int[] m_QuestEnemyLvs;
		public float[] m_Prob;
		public int[] m_DropIDs;
	}
}
