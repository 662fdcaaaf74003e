using System;

namespace Star
{
	[Serializable]
	public struct QuestEnemyListDB_Param
	{
		public int m_ID;
		public int m_ResourceID;
		public int m_Element;
	}
}
