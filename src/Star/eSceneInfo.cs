namespace Star
{
	// Sceneのenum
	public enum eSceneInfo
	{
		/// <summary>
		/// Minus one marks no scene. Home is 0 and every later scene takes the next value in order.
		/// </summary>
		None = -1,

		/// <summary>
		/// Scenes are numbered by position only, so inserting a member renumbers every scene after
		/// it.
		/// </summary>
		Home = 0,               // ホーム.
		Present,                // プレゼントボックス.
		PresentHistory,         // プレゼントボックス使用履歴.

		Quest,                  // クエスト.
		QuestMain,              // クエストメイン.
		QuestWeek,              // クエストウィークリー.
		QuestChallenge,         // 指定クエスト.

		/// <summary>
		/// Edit is followed by its sub-screens: party, support and weapon equip.
		/// </summary>
		Edit,                   // パーティ編成
		PartyEdit,              // パーティ.
		SupportEdit,            // サポート.
		WeaponEquip,            // 武器装備.

		// パーティ関連
		Upgrade,                // 強化.
		LimitBreak,             // 限界突破.
		Evolution,              // 進化.
		MasterEquip,            // マスターオーブ装備.

		// キャラ一覧.
		Member,                 // メンバー.
		CharaList,              // キャラクター一覧.
		CharaDetail,            // キャラクター詳細.

		// ショップ.
		Shop,                   // ショップ.
		/// <summary>
		/// The trade screens follow Shop and come before the sale screens.
		/// </summary>
		ShopTrade,              // 交換所.
		NormalTrade,            // 一般交換所.
		LimitTrade,             // 期間限定交換所.
		TradeConfirm,           // 交換物を入手演出.

		ItemSale,               // アイテム売却.
		SaleConfirm,            // アイテム売却確認.


		/// <summary>
		/// The weapon shop screens follow the item sale screens.
		/// </summary>
		ShopWeapon,             // 武器屋.
		WeaponCreate,           // 武器のガチャから
		WeaponCreateConfirm,    // 武器ガチャ内の確認画面.
		WeaponUpgrade,         // 所持の武器の強化を変更する画面.
		WeaponUpgradeConfirm,   // 武器強化内の確認画面.
		WeaponSale,             // 武器売却.


		// ショップの建設.
		ShopBuild,              // 施設建設.
		ShopBuildPointSelect,   // 建築場所選択.
		ShopBuildObjSelect,     // 建築物選択.


		/// <summary>
		/// Town and Schedule come after the build screens.
		/// </summary>
		Town,					//タウン.
		Schedule,				// スケジュール画面

		// ルーム.
		Room,					// 部屋.
		RoomMain,               // メイン
		RoomSub,                // サブ

		// ガチャ.
		Gacha,                  // ガチャ.

		Menu,                   // 環境設定.

		UserData,               // プレイヤーデータ.

		Friend,                 // フレンド.

		// ライブラリー.
		Library,                // ライブラリー.
		/// <summary>
		/// The library sub-screens follow Library.
		/// </summary>
		LibraryTitle,           // アフター.
		LibraryWord,            // 用語集.
		LibraryADV,             // ストーリー.
		LibraryCharaADV,        // キャラクタストーリー.

		Option,                 // オプション.
		Notification,           // お知らせ.
		Support,                // サポート.

		Inherit,                // データ引き継ぎ.

		PurchaseHistory,        // ゲーム内課金：購入履歴

		Training,               // キャラ特訓画面.

		/// <summary>
		/// CharacterDictionary has the highest value, so a new scene placed at the end keeps all
		/// earlier values.
		/// </summary>
		CharacterDictionary,	// キャラクター図鑑.
	}
}
