/*
 * Voice control entry: an hour range with candidate cue sheets and cues, plus a named cue.
 */
using System;

namespace Star
{
	[Serializable]
	public struct SoundVoiceControllListDB_Data
	{
		public int m_HourMin;
		public int m_HourMax;
		public string[] m_CueSheetNames;
		public string[] m_CueNames;
		public string m_NamedCueName;
	}
}
