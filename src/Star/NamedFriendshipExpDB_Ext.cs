/*
 * Friendship experience lookups per table. Row finds a row for a level and a table ID through
 * ExpTableUtility, with m_ID as the key selector, and the other methods build on it or on
 * GetNextExp. A missing row yields 0 exp or a default param whose stat corrections are all zero.
 */
namespace Star
{
	public static class NamedFriendshipExpDB_Ext
	{
		private static int Row(NamedFriendshipExpDB db, int lv, int expTableID)
		{
			return ExpTableUtility.Row(db.m_Params, p => p.m_ID, lv, expTableID);
		}

		public static int GetNextExp(this NamedFriendshipExpDB db, int lv, int expTableID)
		{
			int idx = Row(db, lv, expTableID);
			return idx < 0 ? 0 : db.m_Params[idx].m_NextExp;
		}

		public static long[] GetNextMaxExps(this NamedFriendshipExpDB db, int fromLv, int toLv, int expTableID)
		{
			// Binds the table ID so the helper can ask for each level's next exp.
			return ExpTableUtility.GetNextMaxExps(lv => db.GetNextExp(lv, expTableID), fromLv, toLv);
		}

		public static long GetCurrentExp(this NamedFriendshipExpDB db, int lv, long totalExp, int expTableID)
		{
			return ExpTableUtility.GetCurrentExp(i => db.GetNextExp(i, expTableID), lv, totalExp);
		}

		public static NamedFriendshipExpDB_Param GetParam(this NamedFriendshipExpDB db, int friendship, int expTableID)
		{
			int idx = Row(db, friendship, expTableID);
			return idx < 0 ? default(NamedFriendshipExpDB_Param) : db.m_Params[idx];
		}

		public static int GetFriendShipMax(this NamedFriendshipExpDB db, int expTableID)
		{
			return ExpTableUtility.Count(db.m_Params, p => p.m_ID, expTableID);
		}
	}
}
