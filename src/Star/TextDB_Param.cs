/*
 * One serialized text row, pairing an integer ID with its string.
 */
using System;

namespace Star
{
	[Serializable]
	public struct TextDB_Param
	{
		public int m_ID;
		public string m_Text;
	}
}
