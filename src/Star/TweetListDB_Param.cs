/*
 * One tweet: its ID, its text and the name of its voice cue.
 */
using System;

namespace Star
{
	[Serializable]
	public struct TweetListDB_Param
	{
		public int m_ID;
		public string m_Text;
		public string m_VoiceCueName;
	}
}
