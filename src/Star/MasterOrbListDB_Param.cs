/*
 * One orb row: ID, name, level limit, experience table ID, skill arrays and cue names.
 */
using System;

namespace Star
{
	[Serializable]
	public struct MasterOrbListDB_Param
	{
		public int m_ID;
		public string m_Name;
		public int m_LimitLv;
		public sbyte m_ExpTableID;
		public int[] m_SkillIDs;
		public int[] m_SkillAavailableLvs;
		public string[] m_CueNames;
	}
}
