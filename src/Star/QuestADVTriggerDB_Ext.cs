/*
 * Returns the ADV ID of the first row whose type and value both match; later duplicates are
 * ignored.
 */
namespace Star
{
	public static class QuestADVTriggerDB_Ext
	{
		/// <summary>無ければ -1.</summary>
		public static int FindAdvID(this QuestADVTriggerDB db, eQuestADVTriggerType type, int value)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_Type == (int)type && db.m_Params[i].m_Value == value)
				{
					return db.m_Params[i].m_AdvID;
				}
			}
			return -1;
		}
	}
}
