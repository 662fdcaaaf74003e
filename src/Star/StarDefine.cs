namespace Star
{
	public static class StarDefine
	{
		/// <summary>
		/// 残り時間(ms)を消化するのに要するジェム数. 始まった1分ごとに1個 (サーバと同じ計算).
		/// </summary>
		public static long CalcRemainGemNum(long remainMs)
		{
			if (remainMs <= 0)
			{
				return 0;
			}
			return remainMs / 60000 + 1;
		}
	}
}
