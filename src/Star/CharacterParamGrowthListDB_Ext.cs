/*
 * Turns a base stat into its value at a level by multiplying it by the factor from the matching
 * growth row and truncating the product to an int. Each Calc method looks up the row again on its
 * own.
 */
namespace Star
{
	public static class CharacterParamGrowthListDB_Ext
	{
		/// <summary>成長テーブル(m_ID)の中で m_Lv が lv 以下の最後の行. 行はレベル順に並ぶ.</summary>
		private static CharacterParamGrowthListDB_Param GetRow(CharacterParamGrowthListDB db, int lv, int growthTableID)
		{
			CharacterParamGrowthListDB_Param row = default(CharacterParamGrowthListDB_Param);
			// There is no early exit, so every row is checked and the last match wins. With rows
			// for levels 1, 10 and 20 and lv 15, the row for 10 is returned. If nothing matches,
			// the all-zero default row makes the stat 0.
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == growthTableID && db.m_Params[i].m_Lv <= lv)
				{
					row = db.m_Params[i];
				}
			}
			return row;
		}

		public static int CalcHp(this CharacterParamGrowthListDB db, int initValue, int lv, int growthTableID)
		{
			// Example: init 1000 and m_Hp 1.25 give 1250; the cast drops any fraction.
			return (int)(initValue * GetRow(db, lv, growthTableID).m_Hp);
		}

		public static int CalcAtk(this CharacterParamGrowthListDB db, int initValue, int lv, int growthTableID)
		{
			return (int)(initValue * GetRow(db, lv, growthTableID).m_Atk);
		}

		public static int CalcMgc(this CharacterParamGrowthListDB db, int initValue, int lv, int growthTableID)
		{
			return (int)(initValue * GetRow(db, lv, growthTableID).m_Mgc);
		}

		public static int CalcDef(this CharacterParamGrowthListDB db, int initValue, int lv, int growthTableID)
		{
			return (int)(initValue * GetRow(db, lv, growthTableID).m_Def);
		}

		public static int CalcMDef(this CharacterParamGrowthListDB db, int initValue, int lv, int growthTableID)
		{
			return (int)(initValue * GetRow(db, lv, growthTableID).m_MDef);
		}

		public static int CalcSpd(this CharacterParamGrowthListDB db, int initValue, int lv, int growthTableID)
		{
			return (int)(initValue * GetRow(db, lv, growthTableID).m_Spd);
		}

		public static int CalcLuck(this CharacterParamGrowthListDB db, int initValue, int lv, int growthTableID)
		{
			return (int)(initValue * GetRow(db, lv, growthTableID).m_Luck);
		}
	}
}
