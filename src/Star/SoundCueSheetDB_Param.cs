/*
 * Serialized row holding one CRI cue sheet name.
 */
using System;

namespace Star
{
	[Serializable]
	public struct SoundCueSheetDB_Param
	{
		public string m_CueSheet;
	}
}
