/*
 * One leader skill entry: four condition values, a type and its float arguments.
 */
using System;

namespace Star
{
	[Serializable]
	public struct LeaderSkillListDB_Data
	{
		public int m_CondClass;
		public int m_CondElement;
		public int m_CondTitleType;
		public int m_CondNamedType;
		public int m_Type;
		public float[] m_Args;
	}
}
