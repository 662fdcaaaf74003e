namespace Star
{
	public enum eSoundVoiceControllListDB
	{
		/// <summary>
		/// Values run 0 to 10, with Max as the count.
		/// </summary>
		TitleCall = 0,      // タイトル呼び出し
		TitleStart = 1,     // タイトルスタート

		Logo_A = 2,         // デモロゴ ボイス.
		Logo_B = 3,         // デモロゴ ボイス.
		Logo_C = 4,         // デモロゴ ボイス.
		Logo_D = 5,         // デモロゴ ボイス.

		/// <summary>
		/// Kanna_in sits alone between the logo voices and the other entry voices.
		/// </summary>
		Kanna_in = 6,       // カンナ登場ボイス.

		Raine_in = 7,       // 涼風 登場ボイス.
		Poruka_in = 8,      // ポルカ 登場ボイス.
		Claire_in = 9,      // クレア 登場ボイス.
		Cork_in = 10,       // コルク 登場ボイス.

		/// <summary>
		/// Max equals 11.
		/// </summary>
		Max
	}
}
