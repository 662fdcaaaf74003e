namespace Star
{
	/// <summary>
	/// お知らせ・ヘルプ等のWebページの番号から URL を作る. ページはアセットサーバの web/ に置く.
	/// </summary>
	public static class WebDataListUtil
	{
		public const int ASK_ID = 1001;

		/// <summary>
		/// 問い合わせページ (ASK_ID) はプレイヤーコードを {0} に入れて開く (MenuTopUI).
		/// </summary>
		public static string GetIDToAdress(int id)
		{
			return AssetServerSettings.assetServerURL + "web/" + id + ".html" + (id == ASK_ID ? "?code={0}" : string.Empty);
		}
	}
}
