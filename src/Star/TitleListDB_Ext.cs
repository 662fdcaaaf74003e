/*
 * Runs linear searches over the title table by title type; the first matching row wins, and a miss
 * is reported rather than thrown.
 */
namespace Star
{
	public static class TitleListDB_Ext
	{
		public static TitleListDB_Param GetParam(this TitleListDB db, eTitleType titleType)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_TitleType == (int)titleType)
				{
					return db.m_Params[i];
				}
			}
			// No row matched, so the default struct is returned: m_TitleType is 0 and the strings
			// are null, which is why IsExist can be checked first.
			return default(TitleListDB_Param);
		}

		public static bool IsExist(this TitleListDB db, eTitleType titleType)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_TitleType == (int)titleType)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Copies each row's title type in table order, so the result keeps the order of m_Params.
		/// </summary>
		public static eTitleType[] CalcSortedTitleID(this TitleListDB db)
		{
			eTitleType[] titles = new eTitleType[db.m_Params.Length];
			for (int i = 0; i < titles.Length; i++)
			{
				titles[i] = (eTitleType)db.m_Params[i].m_TitleType;
			}
			return titles;
		}
	}
}
