/*
 * Skill content row: a skill ID and its content entries.
 */
using System;

namespace Star
{
	[Serializable]
	public struct SkillContentListDB_Param
	{
		public int m_ID;
		public SkillContentListDB_Data[] m_Datas;
	}
}
