/*
 * Linear searches over the evolution recipes, keyed by source character ID. The three getters
 * share Find, which returns the first match in array order and can also filter on recipe type,
 * NORMAL 0 or SPECIFY 1. On a miss they return false and give a default row whose arrays are null.
 */
namespace Star
{
	public static class CharacterEvolutionListDB_Ext
	{
		private const int NORMAL = 0;
		private const int SPECIFY = 1;

		/// <summary>
		/// Ignores recipe type; returns true as soon as any row has this source ID.
		/// </summary>
		public static bool IsExistParam(this CharacterEvolutionListDB db, int srcCharaID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_SrcCharaID == srcCharaID)
				{
					return true;
				}
			}
			return false;
		}

		public static bool GetParamBySrcCharaID(this CharacterEvolutionListDB db, int srcCharaID, out CharacterEvolutionListDB_Param param)
		{
			// Passes -1, so the first row for this source wins whatever its recipe type.
			return Find(db, srcCharaID, -1, out param);
		}

		public static bool GetNormalMaterialParamBySrcCharaID(this CharacterEvolutionListDB db, int srcCharaID, out CharacterEvolutionListDB_Param param)
		{
			return Find(db, srcCharaID, NORMAL, out param);
		}

		public static bool GetSpecifyMaterialParamBySrcCharaID(this CharacterEvolutionListDB db, int srcCharaID, out CharacterEvolutionListDB_Param param)
		{
			return Find(db, srcCharaID, SPECIFY, out param);
		}

		/// <summary>recipeType -1 は種別を問わない.</summary>
		private static bool Find(CharacterEvolutionListDB db, int srcCharaID, int recipeType, out CharacterEvolutionListDB_Param param)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				// Example: with rows (src 5, type 1) and then (src 5, type 0), type 0 skips the
				// first row and returns the second, while -1 returns the first.
				if (db.m_Params[i].m_SrcCharaID == srcCharaID && (recipeType == -1 || db.m_Params[i].m_RecipeType == recipeType))
				{
					param = db.m_Params[i];
					return true;
				}
			}
			param = default(CharacterEvolutionListDB_Param);
			return false;
		}
	}
}
