/*
 * Finds a leader skill row by linear search on ID and returns the default struct when no row
 * matches.
 */
namespace Star
{
	public static class LeaderSkillListDB_Ext
	{
		public static LeaderSkillListDB_Param GetParam(this LeaderSkillListDB db, int leaderSkillID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == leaderSkillID)
				{
					return db.m_Params[i];
				}
			}
			return default(LeaderSkillListDB_Param);
		}
	}
}
