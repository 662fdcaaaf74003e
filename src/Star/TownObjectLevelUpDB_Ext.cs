/*
 * Searches the rows in order for the first one matching both the list ID and the level.
 */
namespace Star
{
	public static class TownObjectLevelUpDB_Ext
	{
		public static TownObjectLevelUpDB_Param GetParam(this TownObjectLevelUpDB db, int levelUpListID, int lv)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == levelUpListID && db.m_Params[i].m_TargetLv == lv)
				{
					return db.m_Params[i];
				}
			}
			// With no match every field is 0 and the arrays are null, so callers read zero values
			// for costs and times.
			return default(TownObjectLevelUpDB_Param);
		}
	}
}
