/*
 * One content entry: type and target codes plus numeric arguments.
 */
using System;

namespace Star
{
	[Serializable]
	public struct SkillContentListDB_Data
	{
		public int m_Type;
		public int m_Target;
		public float[] m_Args;
	}
}
