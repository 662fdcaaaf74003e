/*
 * Linear search by m_ID: the first match wins, and a missing ID gives a default row whose item
 * array is null.
 */
namespace Star
{
	public static class QuestWaveDropItemDB_Ext
	{
		public static QuestWaveDropItemDB_Param GetParam(this QuestWaveDropItemDB db, int dropID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == dropID)
				{
					return db.m_Params[i];
				}
			}
			return default(QuestWaveDropItemDB_Param);
		}
	}
}
