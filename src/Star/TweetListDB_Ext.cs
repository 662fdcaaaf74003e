/*
 * Finds a tweet entry by ID, checking the entries in order and returning the first match; GetText
 * returns only that entry's text.
 */
namespace Star
{
	public static class TweetListDB_Ext
	{
		public static TweetListDB_Param GetParam(this TweetListDB db, int tweetID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == tweetID)
				{
					return db.m_Params[i];
				}
			}
			// Missing IDs give a default entry, so GetText returns null for them.
			return default(TweetListDB_Param);
		}

		public static string GetText(this TweetListDB db, int tweetID)
		{
			return db.GetParam(tweetID).m_Text;
		}
	}
}
