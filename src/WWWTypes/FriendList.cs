/*
 * Data-only friend entry with profile text, level, a DateTime last login and the support
 * characters as an array.
 */
using System;

namespace WWWTypes
{
	/// <summary>
	/// フレンド
	/// </summary>
	public class FriendList
	{
		public long managedFriendId;
		public int state;
		public int direction;
		public long playerId;
		public string name;
		public string comment;
		public string myCode;
		public int level;
		public DateTime lastLoginAt;
		public int supportLimit;
		public string supportName;
		public SupportCharacter[] supportCharacters;
	}
}
