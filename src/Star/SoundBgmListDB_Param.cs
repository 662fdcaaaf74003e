/*
 * BGM row: ID, cue sheet table index and cue name.
 */
using System;

namespace Star
{
	[Serializable]
	public struct SoundBgmListDB_Param
	{
		public int m_ID;
		public int m_CueSheetID;
		public string m_CueName;
	}
}
