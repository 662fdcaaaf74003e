/*
 * Looks up weapon experience rows through ExpTableUtility.Row, keyed by level and experience table
 * ID. A negative row index means no row, and then both the next experience and the upgrade amount
 * come back as 0.
 */
namespace Star
{
	public static class WeaponExpDB_Ext
	{
		private static int Row(WeaponExpDB db, int lv, int expTableID)
		{
			return ExpTableUtility.Row(db.m_Params, p => p.m_ID, lv, expTableID);
		}

		public static int GetNextExp(this WeaponExpDB db, int lv, int expTableID)
		{
			int idx = Row(db, lv, expTableID);
			return idx < 0 ? 0 : db.m_Params[idx].m_NextExp;
		}

		public static long[] GetNextMaxExps(this WeaponExpDB db, int fromLv, int toLv, int expTableID)
		{
			// Builds the per-level values by calling GetNextExp once for each level from fromLv to
			// toLv.
			return ExpTableUtility.GetNextMaxExps(lv => db.GetNextExp(lv, expTableID), fromLv, toLv);
		}

		public static int GetUpgradeAmount(this WeaponExpDB db, int lv, int expTableID)
		{
			int idx = Row(db, lv, expTableID);
			return idx < 0 ? 0 : db.m_Params[idx].m_UpgradeAmount;
		}
	}
}
