/*
 * Linear lookups over named character rows keyed by m_NamedType, where the first matching row
 * wins. An absent type gives a default row, so GetTitleType and GetFriendshipTableID then return
 * zero values; IsExist tells absence apart.
 */
namespace Star
{
	public static class NamedListDB_Ext
	{
		public static NamedListDB_Param GetParam(this NamedListDB db, eCharaNamedType namedType)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_NamedType == (int)namedType)
				{
					return db.m_Params[i];
				}
			}
			return default(NamedListDB_Param);
		}

		public static bool IsExist(this NamedListDB db, eCharaNamedType namedType)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_NamedType == (int)namedType)
				{
					return true;
				}
			}
			return false;
		}

		public static eTitleType GetTitleType(this NamedListDB db, eCharaNamedType namedType)
		{
			return (eTitleType)db.GetParam(namedType).m_TitleType;
		}

		public static sbyte GetFriendshipTableID(this NamedListDB db, eCharaNamedType namedType)
		{
			return db.GetParam(namedType).m_FriendshipTableID;
		}
	}
}
