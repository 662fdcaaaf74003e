namespace Star
{
	/// <summary>
	/// メイン固定の登録クラスID.
	/// </summary>
	public enum eMainComClassID
	{
		/// <summary>
		/// These values are used as slots up to Max, so keep them dense from 0.
		/// </summary>
		AddResultData = 0,      // クエスト終了リザルト用パラメータ取得クラス.
		AddResultPlayerData = 1,      // クエスト終了リザルト用プレイヤー情報取得クラス.

		/// <summary>
		/// Max equals 2, the count of registered class IDs.
		/// </summary>
		Max
	}
}
