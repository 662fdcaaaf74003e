/*
 * One serialized tip row, with a category number, a title and the body text.
 */
using System;

namespace Star
{
	[Serializable]
	public struct TipsDB_Param
	{
		public int m_Category;
		public string m_Title;
		public string m_Text;
	}
}
