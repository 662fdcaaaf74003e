/*
 * Searches the definitions in order and returns the first one whose ID matches.
 */
namespace Star
{
	public static class TownObjectListDB_Ext
	{
		public static TownObjectListDB_Param GetParam(this TownObjectListDB db, int objID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == objID)
				{
					return db.m_Params[i];
				}
			}
			// Unknown IDs yield a default struct, so m_Category reads 0 and the strings are null.
			return default(TownObjectListDB_Param);
		}
	}
}
