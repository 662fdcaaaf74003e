/*
 * Serializable library row: title, CV, illustrator and description, with a quest ID condition.
 */
using System;

namespace Star
{
	[Serializable]
	public struct OriginalCharaLibraryListDB_Param
	{
		public int m_ID;
		public string m_Title;
		public string m_CV;
		public string m_Illustrator;
		public string m_Descript;
		public int m_CondQuestID;
	}
}
