namespace Star
{
	public static class WeaponExpDB_Ext
	{
		/// <summary>行は表(m_ID)ごとにレベル1から順に並び, m_NextExp は次のレベルまでの経験値.</summary>
		private static int Row(WeaponExpDB db, int lv, int expTableID)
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

		public static int GetNextExp(this WeaponExpDB db, int lv, int expTableID)
		{
			int idx = Row(db, lv, expTableID);
			return idx < 0 ? 0 : db.m_Params[idx].m_NextExp;
		}

		public static long[] GetNextMaxExps(this WeaponExpDB db, int fromLv, int toLv, int expTableID)
		{
			long[] exps = new long[toLv - fromLv + 1];
			for (int i = 0; i < exps.Length; i++)
			{
				exps[i] = db.GetNextExp(fromLv + i, expTableID);
			}
			return exps;
		}

		public static int GetUpgradeAmount(this WeaponExpDB db, int lv, int expTableID)
		{
			int idx = Row(db, lv, expTableID);
			return idx < 0 ? 0 : db.m_Params[idx].m_UpgradeAmount;
		}
	}
}
