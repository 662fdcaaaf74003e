/*
 * Finds a class's row by linear search, returning the first match or an all-zero row when there is
 * none.
 */
namespace Star
{
	public static class ClassListDB_Ext
	{
		public static ClassListDB_Param GetParam(this ClassListDB db, eClassType classType)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_Class == (int)classType)
				{
					return db.m_Params[i];
				}
			}
			return default(ClassListDB_Param);
		}
	}
}
