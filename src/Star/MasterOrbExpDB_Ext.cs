/*
 * Looks up orb experience by level and table ID through ExpTableUtility, and passes a per-level
 * lookup to the range and current-experience helpers.
 */
namespace Star
{
	public static class MasterOrbExpDB_Ext
	{
		public static int GetNextExp(this MasterOrbExpDB db, int lv, int expTableID)
		{
			int idx = ExpTableUtility.Row(db.m_Params, p => p.m_ID, lv, expTableID);
			// A negative row index means no row, which gives 0.
			return idx < 0 ? 0 : db.m_Params[idx].m_NextExp;
		}

		public static long[] GetNextMaxExps(this MasterOrbExpDB db, int fromLv, int toLv, int expTableID)
		{
			return ExpTableUtility.GetNextMaxExps(lv => db.GetNextExp(lv, expTableID), fromLv, toLv);
		}

		public static long GetCurrentExp(this MasterOrbExpDB db, int lv, long totalExp, int expTableID)
		{
			return ExpTableUtility.GetCurrentExp(i => db.GetNextExp(i, expTableID), lv, totalExp);
		}
	}
}
