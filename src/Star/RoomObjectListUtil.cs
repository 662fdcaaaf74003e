/*
 * Packs a category and an object ID into one integer access key, unpacks such a key, and finds the
 * matching table row. Both lookup paths end in GetObjectParam, which reads the shared
 * RoomObjectListDB from GameSystem.
 */
namespace Star
{
	/// <summary>
	/// 部屋の内装表(RoomObjectListDB)を引く. アクセスキー(サーバのroomObjectId)はカテゴリ*1000+ID
	/// </summary>
	public static class RoomObjectListUtil
	{
		private const int CATEGORY_KEY = 1000;

		public static int CategoryIDToAccessKey(eRoomObjectCategory fcategory, int fobjid)
		{
			// For example, category 3 with ID 12 gives 3 * 1000 + 12 = 3012.
			return (int)fcategory * CATEGORY_KEY + fobjid;
		}

		public static eRoomObjectCategory GetIDToCategory(int faccesskey)
		{
			// Integer division drops the ID part, so 3012 / 1000 = 3.
			return (eRoomObjectCategory)(faccesskey / CATEGORY_KEY);
		}

		public static RoomObjectListDB_Param GetAccessKeyToObjectParam(int faccesskey)
		{
			// The remainder gives back the ID, so 3012 % 1000 = 12.
			return GetObjectParam(GetIDToCategory(faccesskey), faccesskey % CATEGORY_KEY);
		}

		public static RoomObjectListDB_Param GetObjectParam(eRoomObjectCategory fcategory, int fobjid)
		{
			RoomObjectListDB db = GameSystem.Inst.DbMng.RoomObjectListDB;
			// A linear scan where the first row matching both category and ID wins, so later
			// duplicates are never returned.
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_Category == (int)fcategory && db.m_Params[i].m_ID == fobjid)
				{
					return db.m_Params[i];
				}
			}
			// When no row matches, the result is a zeroed struct (ID 0, null strings and arrays),
			// not an exception.
			return default(RoomObjectListDB_Param);
		}
	}
}
