/*
 * One enemy resource row: ID, boss value, shadow offset and scale, and voice cue sheet.
 */
using System;

namespace Star
{
	[Serializable]
	public struct EnemyResourceListDB_Param
	{
		public int m_ResourceID;
		public int m_IsBoss;
		public float m_ShadowOffsetX;
		public float m_ShadowScale;
		public string m_VoiceCueSheetName;
	}
}
