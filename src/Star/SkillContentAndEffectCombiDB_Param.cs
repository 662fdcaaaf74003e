/*
 * Serialized row holding one array of threshold values.
 */
using System;

namespace Star
{
	[Serializable]
	public struct SkillContentAndEffectCombiDB_Param
	{
		public float[] m_Thresholds;
	}
}
