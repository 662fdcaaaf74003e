/*
 * Linear search by m_ID: the first match wins, and an unknown ID yields a zeroed default row.
 */
namespace Star
{
	public static class QuestEnemyListDB_Ext
	{
		public static QuestEnemyListDB_Param GetParam(this QuestEnemyListDB db, int enemyID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == enemyID)
				{
					return db.m_Params[i];
				}
			}
			return default(QuestEnemyListDB_Param);
		}
	}
}
