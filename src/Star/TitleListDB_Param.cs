/*
 * One serialized title row: type number, display name, description and limit-break item ID.
 */
using System;

namespace Star
{
	[Serializable]
	public struct TitleListDB_Param
	{
		public int m_TitleType;
		public string m_DisplayName;
		public string m_Descript;
		public int m_LimitBreakItemID;
	}
}
