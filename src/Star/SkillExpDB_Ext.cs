/*
 * Reads the skill experience table. It gives the experience one level needs, the per-level list
 * over a range, a table's level count, and the uses still needed for the next level.
 */
namespace Star
{
	public static class SkillExpDB_Ext
	{
		public static int GetNextExp(this SkillExpDB db, int lv, int expTableID)
		{
			int idx = ExpTableUtility.Row(db.m_Params, p => p.m_ID, lv, expTableID);
			// A level not found in the table counts as needing 0.
			return idx < 0 ? 0 : db.m_Params[idx].m_NextExp;
		}

		public static long[] GetNextMaxExps(this SkillExpDB db, int fromLv, int toLv, int expTableID)
		{
			return ExpTableUtility.GetNextMaxExps(lv => db.GetNextExp(lv, expTableID), fromLv, toLv);
		}

		public static int GetMaxLv(this SkillExpDB db, int expTableID)
		{
			return ExpTableUtility.Count(db.m_Params, p => p.m_ID, expTableID);
		}

		/// <summary>次のレベルまでに残り必要な使用回数.</summary>
		public static long GetNeedRemainExp(this SkillExpDB db, int skillLv, long totalUseNum, int expTableID)
		{
			long need = 0;
			// Sums the needs of levels 1 through skillLv in a long and subtracts the uses so far.
			// With 10 and 20 for levels 1 and 2, level 2 and 25 uses leave 5.
			for (int i = 1; i <= skillLv; i++)
			{
				need += db.GetNextExp(i, expTableID);
			}
			return need - totalUseNum;
		}
	}
}
