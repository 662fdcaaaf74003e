/*
 * One illustration offset row: the bust eye Y offset and the support scale and position.
 */
using System;

namespace Star
{
	[Serializable]
	public struct CharacterIllustOffsetDB_Param
	{
		public int m_CharaID;
		public float m_BustEyeOffsetY;
		public float m_BustSupportScl;
		public float m_BustSupportX;
		public float m_BustSupportY;
	}
}
