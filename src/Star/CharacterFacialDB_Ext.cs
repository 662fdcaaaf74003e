/*
 * Returns the facial ID of the first row that matches both the set ID and the named type; -1 means
 * there is no override.
 */
namespace Star
{
	public static class CharacterFacialDB_Ext
	{
		public static int GetOverrideFacialID(this CharacterFacialDB db, int overrideSetID, eCharaNamedType namedType)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_SetID == overrideSetID && db.m_Params[i].m_NamedType == (int)namedType)
				{
					return db.m_Params[i].m_FacialID;
				}
			}
			return -1;
		}
	}
}
