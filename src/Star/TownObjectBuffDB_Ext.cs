/*
 * Searches the buff entries in array order and returns the first one whose ID matches.
 */
namespace Star
{
	public static class TownObjectBuffDB_Ext
	{
		public static TownObjectBuffDB_Param GetParam(this TownObjectBuffDB db, int buffParamID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == buffParamID)
				{
					return db.m_Params[i];
				}
			}
			// With no match it returns a default struct whose m_ID is 0 and m_Datas is null, so
			// callers must check before iterating.
			return default(TownObjectBuffDB_Param);
		}
	}
}
