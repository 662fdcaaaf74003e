/*
 * Returns the flavor text of the first row with the character ID, or null when no row matches.
 */
namespace Star
{
	public static class CharacterFlavorTextDB_Ext
	{
		public static string GetFlavorText(this CharacterFlavorTextDB db, int charaID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_CharaID == charaID)
				{
					return db.m_Params[i].m_FlavorText;
				}
			}
			return null;
		}
	}
}
