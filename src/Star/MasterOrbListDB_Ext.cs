/*
 * Finds an orb row by linear search on ID and returns the default struct when no row matches.
 */
namespace Star
{
	public static class MasterOrbListDB_Ext
	{
		public static MasterOrbListDB_Param GetParam(this MasterOrbListDB db, int orbID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == orbID)
				{
					return db.m_Params[i];
				}
			}
			return default(MasterOrbListDB_Param);
		}
	}
}
