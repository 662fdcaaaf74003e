/*
 * One facial override row; m_NamedType holds the eCharaNamedType value as an int.
 */
using System;

namespace Star
{
	[Serializable]
	public struct CharacterFacialDB_Param
	{
		public int m_SetID;
		public int m_NamedType;
		public int m_FacialID;
	}
}
