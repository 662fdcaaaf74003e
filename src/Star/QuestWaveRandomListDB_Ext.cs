/*
 * Linear search by m_ID: the first match wins, and otherwise it returns a default row with zero
 * m_Num and null arrays.
 */
namespace Star
{
	public static class QuestWaveRandomListDB_Ext
	{
		public static QuestWaveRandomListDB_Param GetParam(this QuestWaveRandomListDB db, int randomID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == randomID)
				{
					return db.m_Params[i];
				}
			}
			return default(QuestWaveRandomListDB_Param);
		}
	}
}
