/*
 * Finds a recipe row either by the weapon it makes or by its own recipe ID. Both searches scan in
 * order and return the first match. A default row comes back when nothing matches.
 */
namespace Star
{
	public static class WeaponRecipeListDB_Ext
	{
		public static WeaponRecipeListDB_Param GetParam(this WeaponRecipeListDB db, int weaponID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_WeaponID == weaponID)
				{
					return db.m_Params[i];
				}
			}
			return default(WeaponRecipeListDB_Param);
		}

		public static WeaponRecipeListDB_Param GetParamWithRecipeID(this WeaponRecipeListDB db, int recipeID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == recipeID)
				{
					return db.m_Params[i];
				}
			}
			return default(WeaponRecipeListDB_Param);
		}
	}
}
