/*
 * Serialized skill list row: name, detail, type, action IDs, level-indexed load factors and
 * recasts, and unique skill scene and sound data.
 */
using System;

namespace Star
{
	[Serializable]
	public class SkillListDB_Param
	{
		public int m_ID;
		public string m_SkillName;
		public string m_SkillDetail;
		public int m_SkillType;
		public string m_SAP;
		public string m_SAG;
		public float[] m_LoadFactors;
		public int[] m_Recasts;
		public string m_UniqueSkillScene;
		public string m_UniqueSkillSeCueSheet;
		public string m_UniqueSkillVoiceCueSheet;
	}
}
