/*
 * Serializable named character row: type and title, names, CV and profile text, friendship table
 * ID, and drop and battle-win keys.
 */
using System;

namespace Star
{
	[Serializable]
	public struct NamedListDB_Param
	{
		public int m_NamedType;
		public int m_TitleType;
		public string m_NickName;
		public string m_FullName;
		public string m_CVText;
		public string m_ProfileText;
		public sbyte m_FriendshipTableID;
		public int m_DropItemKey;
		public int m_BattleWinID;
	}
}
