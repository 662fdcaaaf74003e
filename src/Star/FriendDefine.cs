/*
 * Friend relation kinds and the scope of a full list fetch.
 */
namespace Star
{
	public static class FriendDefine
	{
		public enum eType
		{
			Friend,
			SelfPropose,
			OpponentPropose,
			Guest,
		}

		public enum eGetAllType
		{
			Both,
			Friend,
		}
	}
}
