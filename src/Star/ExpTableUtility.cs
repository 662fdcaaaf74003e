/*
 * Reads experience tables stored as flat row arrays, where tableID picks each row's table.
 * Per-level next-level experience is turned into ranges or into progress within a level.
 */
using System;

namespace Star
{
	/// <summary>
	/// 経験値表(*ExpDB)の共通処理. 行は表(m_ID)ごとにレベル1から順に並び, 次のレベルまでの経験値を持つ.
	/// </summary>
	public static class ExpTableUtility
	{
		/// <summary>表のlv行目. 行が足りなければ表の最後の行, 表がなければ-1.</summary>
		public static int Row<T>(T[] rows, Func<T, int> tableID, int lv, int expTableID)
		{
			int n = 0;
			int last = -1;
			for (int i = 0; i < rows.Length; i++)
			{
				if (tableID(rows[i]) == expTableID)
				{
					last = i;
					// lv counts matching rows: with table rows at 4, 5, 6, 7 and lv 3 the result
					// is 6. An lv below 1 or past the end gives the last row.
					if (++n == lv)
					{
						break;
					}
				}
			}
			return last;
		}

		/// <summary>表の行数(最大レベル).</summary>
		public static int Count<T>(T[] rows, Func<T, int> tableID, int expTableID)
		{
			int n = 0;
			for (int i = 0; i < rows.Length; i++)
			{
				if (tableID(rows[i]) == expTableID)
				{
					n++;
				}
			}
			return n;
		}

		/// <summary>fromLvからtoLvまで各レベルの次のレベルまでの経験値.</summary>
		public static long[] GetNextMaxExps(Func<int, long> nextExp, int fromLv, int toLv)
		{
			// fromLv 3 and toLv 5 give nextExp(3), (4) and (5). A toLv one below fromLv gives an
			// empty array; anything lower throws.
			long[] exps = new long[toLv - fromLv + 1];
			for (int i = 0; i < exps.Length; i++)
			{
				exps[i] = nextExp(fromLv + i);
			}
			return exps;
		}

		/// <summary>累計経験値から現レベル内の経験値を求める.</summary>
		public static long GetCurrentExp(Func<int, long> nextExp, int lv, long totalExp)
		{
			// Subtracts the costs of levels 1 to lv-1: lv 3 and a total of 250, with costs 100 and
			// 120, leave 30. An lv of 1 or less returns totalExp unchanged.
			for (int i = 1; i < lv; i++)
			{
				totalExp -= nextExp(i);
			}
			return totalExp;
		}
	}
}
