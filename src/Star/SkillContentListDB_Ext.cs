/*
 * Finds skill content rows by ID and picks level-dependent load factors and recasts by comparing
 * the skill level with border levels.
 */
namespace Star
{
	public static class SkillContentListDB_Ext
	{
		public static SkillContentListDB_Param GetParam(this SkillContentListDB db, int skillID)
		{
			// Linear scan. A missing ID yields the default struct, with ID 0 and null datas.
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == skillID)
				{
					return db.m_Params[i];
				}
			}
			return default(SkillContentListDB_Param);
		}

		/// <summary>スキルレベルが越えた境界の数を段階として返す.</summary>
		private static int Step(int skillLv, int[] borders, int length)
		{
			// Step ends as the index of the last border the level reaches. For borders {1, 10,
			// 20}, level 15 gives 1, and a level below every border gives 0. The result is then
			// capped at length - 1.
			int step = 0;
			for (int i = 0; i < borders.Length; i++)
			{
				if (skillLv >= borders[i])
				{
					step = i;
				}
			}
			return step < length ? step : length - 1;
		}

		public static float GetLoadFactorFromSkillLv(ref SkillListDB_Param param, int skillLv, int[] borders)
		{
			return param.m_LoadFactors[Step(skillLv, borders, param.m_LoadFactors.Length)];
		}

		public static int GetRecastFromSkillLv(ref SkillListDB_Param param, int skillLv, int[] borders)
		{
			return param.m_Recasts[Step(skillLv, borders, param.m_Recasts.Length)];
		}
	}
}
