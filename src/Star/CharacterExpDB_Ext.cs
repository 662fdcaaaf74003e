/*
 * Level-based lookups into the experience table; Row turns a level into an array index that both
 * getters share.
 */
namespace Star
{
	public static class CharacterExpDB_Ext
	{
		/// <summary>行はレベル1から順に並び, m_NextExp は次のレベルまでの経験値. 表を越えるレベルは最後の行.</summary>
		private static int Row(CharacterExpDB db, int lv)
		{
			// Example with 3 rows: lv 2 gives row 1 and lv 7 gives row 2; lv 0 or an empty table
			// gives -1, which the getters return as 0.
			return (lv < db.m_Params.Length ? lv : db.m_Params.Length) - 1;
		}

		public static int GetNextExp(this CharacterExpDB db, int lv)
		{
			int idx = Row(db, lv);
			return idx < 0 ? 0 : db.m_Params[idx].m_NextExp;
		}

		public static long[] GetNextMaxExps(this CharacterExpDB db, int fromLv, int toLv)
		{
			// The range is inclusive, so 1 to 3 gives three entries; a toLv below fromLv - 1 makes
			// a negative size and throws.
			long[] exps = new long[toLv - fromLv + 1];
			for (int i = 0; i < exps.Length; i++)
			{
				exps[i] = db.GetNextExp(fromLv + i);
			}
			return exps;
		}

		public static int GetUpgradeAmount(this CharacterExpDB db, int lv)
		{
			int idx = Row(db, lv);
			return idx < 0 ? 0 : db.m_Params[idx].m_UpgradeAmount;
		}
	}
}
