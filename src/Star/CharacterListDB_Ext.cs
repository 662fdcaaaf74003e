/*
 * Linear lookups by character ID where the first match wins. On a miss, GetParam returns a default
 * row whose name and arrays are null, so use IsExistParam to tell a miss from a real row.
 */
namespace Star
{
	public static class CharacterListDB_Ext
	{
		public static CharacterListDB_Param GetParam(this CharacterListDB db, int charaID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_CharaID == charaID)
				{
					return db.m_Params[i];
				}
			}
			return default(CharacterListDB_Param);
		}

		public static bool IsExistParam(this CharacterListDB db, int charaID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_CharaID == charaID)
				{
					return true;
				}
			}
			return false;
		}
	}
}
