/*
 * Returns the first row with the recipe ID, or a default row whose arrays are null when no row
 * matches.
 */
namespace Star
{
	public static class CharacterLimitBreakListDB_Ext
	{
		public static CharacterLimitBreakListDB_Param GetParam(this CharacterLimitBreakListDB db, int recipeID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_RecipeID == recipeID)
				{
					return db.m_Params[i];
				}
			}
			return default(CharacterLimitBreakListDB_Param);
		}
	}
}
