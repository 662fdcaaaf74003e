/*
 * Voice control row: an ID and its hour-based entries.
 */
using System;

namespace Star
{
	[Serializable]
	public struct SoundVoiceControllListDB_Param
	{
		public int m_ID;
		public SoundVoiceControllListDB_Data[] m_Datas;
	}
}
