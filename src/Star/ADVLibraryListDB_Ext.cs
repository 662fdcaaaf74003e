/*
 * Searches the rows linearly and returns the first match. With no match it returns a default row
 * whose ID is 0 and whose name is null.
 */
namespace Star
{
	public static class ADVLibraryListDB_Ext
	{
		public static ADVLibraryListDB_Param GetParam(this ADVLibraryListDB db, int libraryListID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_LibraryListID == libraryListID)
				{
					return db.m_Params[i];
				}
			}
			return default(ADVLibraryListDB_Param);
		}
	}
}
