/*
 * Returns the first offset row for the character ID, or a default row with every field zero when
 * no row matches.
 */
namespace Star
{
	public static class CharacterIllustOffsetDB_Ext
	{
		public static CharacterIllustOffsetDB_Param GetParam(this CharacterIllustOffsetDB db, int charaID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_CharaID == charaID)
				{
					return db.m_Params[i];
				}
			}
			return default(CharacterIllustOffsetDB_Param);
		}
	}
}
