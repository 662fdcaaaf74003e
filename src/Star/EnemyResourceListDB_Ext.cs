/*
 * Linear lookups by resource ID over the rows, where the first match wins.
 */
namespace Star
{
	public static class EnemyResourceListDB_Ext
	{
		public static EnemyResourceListDB_Param GetParam(this EnemyResourceListDB db, int resourceID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ResourceID == resourceID)
				{
					return db.m_Params[i];
				}
			}
			// A miss gives a default struct with zero and null fields, so check IsExistParam
			// first.
			return default(EnemyResourceListDB_Param);
		}

		public static bool IsExistParam(this EnemyResourceListDB db, int resourceID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ResourceID == resourceID)
				{
					return true;
				}
			}
			return false;
		}
	}
}
