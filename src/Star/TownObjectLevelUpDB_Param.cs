/*
 * One level-up row, found by m_ID together with m_TargetLv. TownUtility reads m_ExtensionKey,
 * m_LimitNum and m_WakeTime from it.
 */
using System;

namespace Star
{
	[Serializable]
	public struct TownObjectLevelUpDB_Param
	{
		public int m_ID;
		public int m_TargetLv;
		public int m_ExtensionKey;
		public int m_LimitNum;
		public int m_WakeTime;
		public int m_BuildOptionFunc;
		public int m_TownUseFunc;
		public int m_TownActionStepKey;
		public int[] m_ResultNo;
		public int[] m_Parsent;
	}
}
