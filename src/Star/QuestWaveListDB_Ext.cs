/*
 * Linear search by m_ID: the first match wins, and otherwise it returns a default row with null
 * arrays.
 */
namespace Star
{
	public static class QuestWaveListDB_Ext
	{
		public static QuestWaveListDB_Param GetParam(this QuestWaveListDB db, int waveID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == waveID)
				{
					return db.m_Params[i];
				}
			}
			return default(QuestWaveListDB_Param);
		}
	}
}
