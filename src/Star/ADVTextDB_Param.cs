/*
 * Serializable row pairing a text string with a voice label.
 */
using System;

namespace Star
{
	[Serializable]
	public struct ADVTextDB_Param
	{
		public string m_text;
		public string m_voiceLabel;
	}
}
