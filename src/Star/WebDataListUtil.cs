namespace Star
{
	/// <summary>
	/// お知らせ・ヘルプ等のWebページの番号から URL を作る. ページはアセットサーバの web/ に置く.
	/// </summary>
	public static class WebDataListUtil
	{
		public static string GetIDToAdress(int id)
		{
			return AssetServerSettings.assetServerURL + "web/" + id + ".html";
		}
	}
}
