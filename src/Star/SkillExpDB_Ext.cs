namespace Star
{
	public static class SkillExpDB_Ext
	{
		/// <summary>行は表(m_ID)ごとにレベル1から順に並び, m_NextExp は次のレベルまでの経験値.</summary>
		private static int Row(SkillExpDB db, int lv, int expTableID)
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

		public static int GetNextExp(this SkillExpDB db, int lv, int expTableID)
		{
			int idx = Row(db, lv, expTableID);
			return idx < 0 ? 0 : db.m_Params[idx].m_NextExp;
		}

		public static long[] GetNextMaxExps(this SkillExpDB db, int fromLv, int toLv, int expTableID)
		{
			long[] exps = new long[toLv - fromLv + 1];
			for (int i = 0; i < exps.Length; i++)
			{
				exps[i] = db.GetNextExp(fromLv + i, expTableID);
			}
			return exps;
		}

		public static int GetMaxLv(this SkillExpDB db, int expTableID)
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

		/// <summary>次のレベルまでに残り必要な使用回数.</summary>
		public static long GetNeedRemainExp(this SkillExpDB db, int skillLv, long totalUseNum, int expTableID)
		{
			long need = 0;
			for (int i = 1; i <= skillLv; i++)
			{
				need += db.GetNextExp(i, expTableID);
			}
			return need - totalUseNum;
		}
	}
}
