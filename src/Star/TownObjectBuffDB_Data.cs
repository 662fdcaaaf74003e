/*
 * One buff row: the target condition, the buff kind, and its values.
 */
using System;

namespace Star
{
	[Serializable]
	public struct TownObjectBuffDB_Data
	{
		public int m_TargetConditionType;
		public int m_TargetCondition;
		public int m_BuffType;
		public float[] m_Value;
	}
}
