/*
 * One flavor text row, keyed by character ID.
 */
using System;

namespace Star
{
	[Serializable]
	public struct CharacterFlavorTextDB_Param
	{
		public int m_CharaID;
		public string m_FlavorText;
	}
}
