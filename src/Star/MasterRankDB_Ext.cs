/*
 * Reads the rank table by level, where row lv-1 holds level lv and levels past the table reuse the
 * last row.
 */
namespace Star
{
	public static class MasterRankDB_Ext
	{
		/// <summary>行はレベル1から順に並び, m_NextExp は次のレベルまでの経験値. 表を越えるレベルは最後の行.</summary>
		private static int Row(MasterRankDB db, int lv)
		{
			// Example with 5 rows: lv 3 gives row 2, lv 9 gives row 4, and lv 0 gives -1.
			return (lv < db.m_Params.Length ? lv : db.m_Params.Length) - 1;
		}

		public static int GetNextExp(this MasterRankDB db, int lv)
		{
			int idx = Row(db, lv);
			return idx < 0 ? 0 : db.m_Params[idx].m_NextExp;
		}

		public static long[] GetNextMaxExps(this MasterRankDB db, int fromLv, int toLv)
		{
			// Both ends are included: fromLv 2 to toLv 4 gives three entries.
			long[] exps = new long[toLv - fromLv + 1];
			for (int i = 0; i < exps.Length; i++)
			{
				exps[i] = db.GetNextExp(fromLv + i);
			}
			return exps;
		}

		/// <summary>累計経験値から現レベル内の経験値を求める.</summary>
		public static long GetCurrentExp(this MasterRankDB db, int lv, long totalExp)
		{
			// Example: lv 3 and total 250, with next exp 100 and 120 for levels 1 and 2, gives 30.
			for (int i = 1; i < lv; i++)
			{
				totalExp -= db.GetNextExp(i);
			}
			return totalExp;
		}

		public static MasterRankDB_Param GetParam(this MasterRankDB db, int lv)
		{
			int idx = Row(db, lv);
			return idx < 0 ? default(MasterRankDB_Param) : db.m_Params[idx];
		}
	}
}
