/*
 * Indexes rows directly by the enum value, so row order must match the enum.
 */
namespace Star
{
	public static class SkillContentAndEffectCombiDB_Ext
	{
		public static SkillContentAndEffectCombiDB_Param GetParam(this SkillContentAndEffectCombiDB db, eSkillContentAndEffectCombiDB id)
		{
			return db.m_Params[(int)id];
		}
	}
}
