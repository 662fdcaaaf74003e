/*
 * Serializable scenario row; IsCrossScenario counts the m_NamedType entries other than None.
 */
using System;

namespace Star
{
	[Serializable]
	public struct ADVListDB_Param
	{
		public int m_AdvID;
		public int m_LibraryID;
		public string m_Title;
		public string m_ScriptName;
		public string m_MovieFileName;
		public int[] m_NamedType;
		public int[] m_LimitNamedType;
		public int m_LimitFriendShipLv;
	}
}
