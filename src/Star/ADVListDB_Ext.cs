/*
 * Searches linearly by scenario ID; an unknown ID returns a default row whose arrays are null.
 */
namespace Star
{
	public static class ADVListDB_Ext
	{
		public static ADVListDB_Param GetParam(this ADVListDB db, int advID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_AdvID == advID)
				{
					return db.m_Params[i];
				}
			}
			return default(ADVListDB_Param);
		}
	}
}
