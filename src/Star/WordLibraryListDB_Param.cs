/*
 * One serialized word library row with a title string and a description string.
 */
using System;

namespace Star
{
	[Serializable]
	public struct WordLibraryListDB_Param
	{
		public string m_TitleName;
		public string m_Descript;
	}
}
