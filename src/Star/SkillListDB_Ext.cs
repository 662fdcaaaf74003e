/*
 * Finds a skill's row by ID and reads its action graphics ID.
 */
namespace Star
{
	public static class SkillListDB_Ext
	{
		public static SkillListDB_Param GetParam(this SkillListDB db, int skillID)
		{
			// The param type is a class, so a missing ID returns null, which
			// GetSkillActionGraphicsID turns into a null ID.
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == skillID)
				{
					return db.m_Params[i];
				}
			}
			return default(SkillListDB_Param);
		}

		public static string GetSkillActionGraphicsID(this SkillListDB db, int skillID)
		{
			SkillListDB_Param param = db.GetParam(skillID);
			return param != null ? param.m_SAG : null;
		}
	}
}
