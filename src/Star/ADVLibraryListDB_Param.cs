/*
 * Serializable library list row: ID, category and list name.
 */
using System;

namespace Star
{
	[Serializable]
	public struct ADVLibraryListDB_Param
	{
		public int m_LibraryListID;
		public int m_Category;
		public string m_ListName;
	}
}
