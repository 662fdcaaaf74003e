/*
 * One serialized row: cue sheet, frame, cue name and an int voice flag.
 */
using System;

namespace Star
{
	[Serializable]
	public struct UniqueSkillSoundDB_Param
	{
		public string m_CueSheet;
		public int m_Frame;
		public string m_CueName;
		public int m_IsVoice;
	}
}
