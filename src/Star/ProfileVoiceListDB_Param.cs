/*
 * Serializable voice row: category, title, cue name and a friendship value.
 */
using System;

namespace Star
{
	[Serializable]
	public struct ProfileVoiceListDB_Param
	{
		public string m_Category;
		public string m_Title;
		public string m_CueName;
		public int m_Friendship;
	}
}
