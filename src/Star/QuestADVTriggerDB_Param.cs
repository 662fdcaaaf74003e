/*
 * Serializable trigger row: type and value select an ADV ID.
 */
using System;

namespace Star
{
	[Serializable]
	public struct QuestADVTriggerDB_Param
	{
		public int m_Type;
		public int m_Value;
		public int m_AdvID;
	}
}
