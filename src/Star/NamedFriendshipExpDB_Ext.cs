namespace Star
{
	public static class NamedFriendshipExpDB_Ext
	{
		/// <summary>行は表(m_ID)ごとにレベル1から順に並び, m_NextExp は次のレベルまでの経験値.</summary>
		private static int Row(NamedFriendshipExpDB db, int lv, int expTableID)
		{
			int n = 0;
			int last = -1;
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == expTableID)
				{
					last = i;
					if (++n == lv)
					{
						break;
					}
				}
			}
			return last;
		}

		public static int GetNextExp(this NamedFriendshipExpDB db, int lv, int expTableID)
		{
			int idx = Row(db, lv, expTableID);
			return idx < 0 ? 0 : db.m_Params[idx].m_NextExp;
		}

		public static long[] GetNextMaxExps(this NamedFriendshipExpDB db, int fromLv, int toLv, int expTableID)
		{
			long[] exps = new long[toLv - fromLv + 1];
			for (int i = 0; i < exps.Length; i++)
			{
				exps[i] = db.GetNextExp(fromLv + i, expTableID);
			}
			return exps;
		}

		/// <summary>累計経験値から現レベル内の経験値を求める.</summary>
		public static long GetCurrentExp(this NamedFriendshipExpDB db, int lv, long totalExp, int expTableID)
		{
			for (int i = 1; i < lv; i++)
			{
				totalExp -= db.GetNextExp(i, expTableID);
			}
			return totalExp;
		}

		public static NamedFriendshipExpDB_Param GetParam(this NamedFriendshipExpDB db, int friendship, int expTableID)
		{
			int idx = Row(db, friendship, expTableID);
			return idx < 0 ? default(NamedFriendshipExpDB_Param) : db.m_Params[idx];
		}

		public static int GetFriendShipMax(this NamedFriendshipExpDB db, int expTableID)
		{
			int n = 0;
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == expTableID)
				{
					n++;
				}
			}
			return n;
		}
	}
}
