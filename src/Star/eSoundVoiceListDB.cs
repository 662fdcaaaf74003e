namespace Star
{
	public enum eSoundVoiceListDB
	{
		/// <summary>
		/// These values run from 0 to 17, one per voice set.
		/// </summary>
		voice_000 = 0,      // カンナ
		voice_001 = 1,      // ここ
		voice_002 = 2,      // ひより
		voice_003 = 3,      // 離未
		voice_004 = 4,      // 夜々
		voice_005 = 5,      // 紗路
		voice_006 = 6,      // 椿
		voice_007 = 7,      // 樹璃
		voice_008 = 8,      // 岬
		voice_009 = 9,      // 京華
		voice_010 = 10,     // 兎月アンヌ
		voice_011 = 11,     // JM
		voice_012 = 12,     // 涼風
		voice_013 = 13,     // ポルカ
		voice_014 = 14,     // クレア
		voice_015 = 15,     // コルク
		voice_016 = 16,     // かんな(幼少期)
		voice_017 = 17,     // ここ(幼少期)

		/// <summary>
		/// The 100 band reuses voice_000 for screens, as the existing comment notes.
		/// </summary>
		voice_100 = 100,	// タイトル（voice_000をコピーして画面表示している為）
		voice_101 = 101,    // ガチャ演出（同上）
		voice_102 = 102,    // ホーム（同上）
		voice_103 = 103,    // クエスト選択（同上）
		voice_104 = 104,    // タウン（同上）
		voice_105 = 105,    // 戦闘（同上）
		voice_106 = 106,    // 幼少期ガチャ演出（同上）

		voice_107 = 107,	// 涼風 コール（3人とも今のタイミングは通常Tipsボイスで良いとのこと）
		voice_108 = 108,    // クレア コール

		/// <summary>
		/// The 200, 300 and 400 bands group the later additions by kind or by character.
		/// </summary>
		voice_200 = 200,	// クエスト中ガイドちゃん（3人、ポルカもCo-Opデータ追加分）
		voice_201 = 201,	// 図鑑キャラ一言ボイス（3人、Fug7追加分）

		/// <summary>
		/// The 300 and 400 bands follow the same slot order, so slot n in one matches slot n in the
		/// other.
		/// </summary>
		voice_300 = 300,    // 涼風 タスク実行音声.
		voice_301 = 301,    // 涼風 引退音声.
		voice_302 = 302,    // 涼風 自己紹介音声.
		voice_303 = 303,    // 涼風 スカウト音声.
		voice_304 = 304,    // 涼風 ガチャ音声.
		voice_305 = 305,    // 涼風 ガチャ結果音声.
		voice_306 = 306,    // 涼風 ガチャ一言リアクション_複合攻撃.
		voice_307 = 307,    // 涼風 ガチャ一言リアクション_武力.
		voice_308 = 308,    // 涼風 ガチャ一言リアクション_先輩力.
		voice_309 = 309,    // 涼風 トレーニング音声.
		voice_310 = 310,    // 涼風 ホームリアクション.
		voice_311 = 311,    // 涼風 音楽鑑賞.
		voice_312 = 312,    // 涼風 リズムゲーム失敗.
		voice_313 = 313,    // 涼風 リズムゲーム成功.
		voice_314 = 314,    // 涼風 リズムゲーム完全成功.
		voice_315 = 315,    // 涼風 リズムゲームコンボ.
		voice_316 = 316,	// 涼風 クエストタイアップ失敗.
		voice_317 = 317,    // 涼風 クエストタイアップ成功.
		voice_318 = 318,    // 涼風 友情上昇音声.
		voice_319 = 319,    // 誕生日ボイス
		voice_320 = 320,    // 涼風 星座コール

		voice_400 = 400,    // クレア タスク.
		voice_401 = 401,    // クレア 引退.
		voice_402 = 402,    // クレア 初期会話.
		voice_403 = 403,    // クレア スカウト.
		voice_404 = 404,    // クレア ガチャ.
		voice_405 = 405,    // クレア ガチャ結果.
		voice_406 = 406,    // クレア 一言リアクション servant.
		voice_407 = 407,    // クレア 一言リアクション 司令.
		voice_408 = 408,    // クレア 一言リアクション 護衛力.
		voice_409 = 409,    // クレア トレーニング.
		voice_410 = 410,    // クレア ホームリアクション.
		voice_411 = 411,    // クレア フィーバー演出.
		voice_412 = 412,    // クレア フィーバー失敗.
		voice_413 = 413,    // クレア フィーバー成功.
		voice_414 = 414,    // クレア フィーバー完全成功.
		voice_415 = 415,    // クレア フィーバーコンボ.
		voice_416 = 416,    // クレア クエストタイアップ失敗.
		voice_417 = 417,	// クレア クエストタイアップ成功.
		voice_418 = 418,	// クレア 友情上昇.
		voice_419 = 419,	// 誕生日ボイス.
		voice_420 = 420,	// クレア 星座コール.

		/// <summary>
		/// voice_421 comes after the 400 band's slots.
		/// </summary>
		voice_421 = 421,	// かんな(幼少期) 自己紹介音声

		/// <summary>
		/// Max is one past the last value, not a count, since the values have gaps.
		/// </summary>
		Max = 422,
	}
}
