/*
 * Reads a definition value by casting the enum id to a row index, so rows must follow enum order
 * and an id past the end throws.
 */
namespace Star
{
	public static class StarDefineDB_Ext
	{
		public static float GetValue(this StarDefineDB db, eStarDefineDB id)
		{
			return db.m_Params[(int)id].m_Value;
		}
	}
}
