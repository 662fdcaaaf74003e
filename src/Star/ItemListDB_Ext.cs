/*
 * Finds an item row by linear search on ID and returns the default struct when no row matches.
 */
namespace Star
{
	public static class ItemListDB_Ext
	{
		public static ItemListDB_Param GetParam(this ItemListDB db, int itemID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == itemID)
				{
					return db.m_Params[i];
				}
			}
			return default(ItemListDB_Param);
		}
	}
}
