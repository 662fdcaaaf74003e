/*
 * Uses the enum value as the array index, so entries must be in enum order; an out-of-range value
 * throws.
 */
namespace Star
{
	public static class TutorialTipsListDB_Ext
	{
		public static TutorialTipsListDB_Param GetParam(this TutorialTipsListDB db, eTutorialTipsListDB tipsID)
		{
			return db.m_Params[(int)tipsID];
		}
	}
}
