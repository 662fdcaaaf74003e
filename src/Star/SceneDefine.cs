/*
 * Maps every scene and sub-scene the game loads at runtime to its scene name and to whether it
 * comes from an AssetBundle. SceneLoader reads these tables. For AssetBundle scenes it builds a
 * path from SCENE_DIR or CHILD_SCENE_DIR, the name and ".muast"; for the rest it passes the bare
 * name to SceneManager. Sub-scene IDs double as indices into SceneLoader's per-child array, which
 * is sized by eChildSceneID.Num, so those enum values must stay contiguous from zero.
 */
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// 動的にLoadするシーンはここに登録
	/// </summary>
    public static class SceneDefine
    {
		/// <summary>
		/// Prefix for main-scene AssetBundle paths; in SceneLoader, Town becomes
		/// "Scene/Town.muast".
		/// </summary>
		public const string SCENE_DIR = "Scene/";
		
		/// <summary>
		/// A value type, so each dictionary lookup returns a copy, and its fields cannot be
		/// assigned through the dictionary indexer.
		/// </summary>
		public struct SceneInfo 
		{
			/// <summary>
			/// The flag defaults to true, so only entries that pass false are loaded by name
			/// through SceneManager instead of from an AssetBundle.
			/// </summary>
			public SceneInfo(string sceneName, bool isAssetBundle = true)
			{
				m_SceneName = sceneName;
				m_IsAssetBundle = isAssetBundle;
			}
			
			/// <summary>
			/// Serves both as the last part of the AssetBundle path and as the name SceneLoader
			/// gives SceneManager for loading, unloading and GetSceneByName, so renaming a scene
			/// means changing it here.
			/// </summary>
			public string m_SceneName;
			
			/// <summary>
			/// AssetBundle対応しているか
			/// </summary>
			public bool m_IsAssetBundle;
		}
		
		/// <summary>
		/// サブシーンID
		/// </summary>
		public enum eChildSceneID
		{
			//questカテゴリー選択画面
			QuestCategorySelectUI,
			//questグループ選択画面
			QuestGroupSelectUI,
			//questチャプター選択画面
			QuestChapterSelectUI,
			//quest選択画面
			QuestSelectUI,
			//quest救援選択画面
			QuestFriendSelectUI,
			//戦闘結果画面
			BattleResultUI,
			//編成TOP画面
			EditTopUI,
			//編成画面
			PartyEditUI,
			//支援選択画面
			SupportEditUI,
			//編成-マスター装備選択画面
			MasterEquipUI,
			//編成-スキル変更UI
			SkillEditUI,
			//強化画面
			UpgradeUI,
			//強化結果画面
			UpgradeResultUI,
			//限界突破画面
			LimitBreakUI,
			//限界突破結果画面
			LimitBreakResultUI,
			//進化画面
			EvolutionUI,
			//進化結果画面
			EvolutionResultUI,
			//キャラクター変更UI
			CharaListUI,
			//キャラクター詳細UI
			CharaDetailUI,
			//武器リストUI
			WeaponListUI,
			//自宅
			HomeUI,
			//タウンTOP
			TownUI,
			//施設
			RoomUI,
			//修行の館
			TrainingUI,
			//依頼所
			MissionUI,
			//ガチャ画面
			GachaPlayUI,
			//ガチャ選択画面
			GachaSelectUI,
			//ショップTOP
			ShopTopUI,
			//ショップ交換TOP
			ShopTradeTopUI,
			//ショップ交換
			ShopTradeListUI,
			//ショップ販売
			ShopTradeSaleListUI,
			//ウェポンショップTOP
			ShopWeaponTopUI,
			//ウェポンショップ製造
			ShopWeaponCreateUI,
			//ウェポンショップ強化
			ShopWeaponUpgradeUI,
			//ウェポンショップ販売
			ShopWeaponSaleUI,
			//ウェポンショップ建設
			ShopBuildTopUI,
			//施設リスト
			RoomShopListUI,
			// NPCキャラ表示UI
			NPCCharaDisplayUI,
			// マスター演出UI
			MasterDisplayUI,
			//メニューTOP
			MenuTopUI,
			//ユーザー情報画面
			MenuUserInfomationUI,
			//フレンド画面
			MenuFriendUI,
			//図鑑画面
			MenuLibraryUI,
			//オプション画面
			MenuOptionUI,
			//お知らせ画面
			MenuNotificationUI,
			//サポートメニュー画面
			MenuSupportUI,
			//図鑑-単語表画面
			MenuLibraryWordUI,
			//図鑑-イベント
			MenuLibraryEventUI,
			//図鑑-オリジナルキャラ
			MenuLibraryOriginalCharaUI,
			//プレイヤー移動設定UI
			MenuPlayerMoveConfiguration,
			// 課金履歴
			MenuPurchaseHistory,
			// ヘルプ
			MenuHelpUI,
			//お届け画面
			PresentUI,
			//スタミナショップ画面
			StaminaShopUI,
			//ジェムショップ画面
			GemShopUI,
			// 獲得したものリスト表示のダイレクトシーン
			RewardUI,
			// ログインボーナスUI
			LoginBonusUI,
			//フィルターUI
			FilterUI,
			//フィルターUI（スクロール）
			ScrollFilterUI,
			//ソート
			SortUI,
			//説明UI(ダミー)
			InfoUI,
			
			/// <summary>
			/// Count of sub-scene IDs, 61 here. SceneLoader sizes its child array with it, so it
			/// has to stay last, and it has no entry in CHILD_SCENE_INFOS.
			/// </summary>
			Num
		};
		
		/// <summary>
		/// Each sub-scene ID before Num has an entry, and all of them use the default flag. Every
		/// sub-scene therefore loads from an AssetBundle path such as
		/// "Scene/Child/Quest_QuestCategorySelectUI.muast". Some names carry a category prefix and
		/// some, such as RewardUI, do not; each string is used exactly as written. The indexer
		/// throws KeyNotFoundException for an ID without an entry. readonly fixes only the
		/// reference, so entries can still be added or replaced at runtime.
		/// </summary>
		public static readonly Dictionary<eChildSceneID, SceneInfo> CHILD_SCENE_INFOS = new Dictionary<eChildSceneID, SceneInfo>()
		{
			{ eChildSceneID.QuestCategorySelectUI, new SceneInfo("Quest_QuestCategorySelectUI") },
			{ eChildSceneID.QuestGroupSelectUI, new SceneInfo("Quest_QuestGroupSelectUI") },
			{ eChildSceneID.QuestChapterSelectUI, new SceneInfo("Quest_QuestChapterSelectUI") },
			{ eChildSceneID.QuestSelectUI, new SceneInfo("Quest_QuestSelectUI") },
			{ eChildSceneID.QuestFriendSelectUI, new SceneInfo("Quest_QuestFriendSelectUI") },
			{ eChildSceneID.BattleResultUI, new SceneInfo("Battle_BattleResultUI") },
			{ eChildSceneID.EditTopUI, new SceneInfo("Edit_EditTopUI") },
			{ eChildSceneID.PartyEditUI, new SceneInfo("Edit_PartyEditUI") },
			{ eChildSceneID.SupportEditUI, new SceneInfo("Edit_SupportEditUI") },
			{ eChildSceneID.MasterEquipUI, new SceneInfo("Edit_MasterEquipUI") },
			{ eChildSceneID.SkillEditUI, new SceneInfo("Edit_SkillEditUI") },
			{ eChildSceneID.UpgradeUI, new SceneInfo("Edit_UpgradeUI") },
			{ eChildSceneID.UpgradeResultUI, new SceneInfo("Edit_UpgradeResultUI") },
			{ eChildSceneID.LimitBreakUI, new SceneInfo("Edit_LimitBreakUI") },
			{ eChildSceneID.LimitBreakResultUI, new SceneInfo("Edit_LimitBreakResultUI") },
			{ eChildSceneID.EvolutionUI, new SceneInfo("Edit_EvolutionUI") },
			{ eChildSceneID.EvolutionResultUI, new SceneInfo("Edit_EvolutionResultUI") },
			{ eChildSceneID.CharaListUI, new SceneInfo("Edit_CharaListUI") },
			{ eChildSceneID.CharaDetailUI, new SceneInfo("Edit_CharaDetailUI") },
			{ eChildSceneID.WeaponListUI, new SceneInfo("Edit_WeaponListUI") },
			{ eChildSceneID.HomeUI, new SceneInfo("Town_HomeUI") },
			{ eChildSceneID.TownUI, new SceneInfo("Town_TownUI") },
			{ eChildSceneID.RoomUI, new SceneInfo("Room_RoomUI") },
			{ eChildSceneID.TrainingUI, new SceneInfo("Training_TrainingUI") },
			{ eChildSceneID.MissionUI, new SceneInfo("Mission_MissionUI") },
			{ eChildSceneID.GachaPlayUI, new SceneInfo("Gacha_GachaPlayUI") },
			{ eChildSceneID.GachaSelectUI, new SceneInfo("Gacha_GachaSelectUI") },
			{ eChildSceneID.ShopTopUI, new SceneInfo("Shop_ShopTopUI") },
			{ eChildSceneID.ShopTradeTopUI, new SceneInfo("Shop_ShopTradeTopUI") },
			{ eChildSceneID.ShopTradeListUI, new SceneInfo("Shop_ShopTradeListUI") },
			{ eChildSceneID.ShopTradeSaleListUI, new SceneInfo("Shop_ShopTradeSaleListUI") },
			{ eChildSceneID.ShopWeaponTopUI, new SceneInfo("Shop_ShopWeaponTopUI") },
			{ eChildSceneID.ShopWeaponCreateUI, new SceneInfo("Shop_ShopWeaponCreateUI") },
			{ eChildSceneID.ShopWeaponUpgradeUI, new SceneInfo("Shop_ShopWeaponUpgradeUI") },
			{ eChildSceneID.ShopWeaponSaleUI, new SceneInfo("Shop_ShopWeaponSaleUI") },
			{ eChildSceneID.ShopBuildTopUI, new SceneInfo("Shop_ShopBuildTopUI") },
			{ eChildSceneID.RoomShopListUI, new SceneInfo("RoomShopListUI") },
			{ eChildSceneID.NPCCharaDisplayUI, new SceneInfo("NPCCharaDisplayUI") },
			{ eChildSceneID.MasterDisplayUI, new SceneInfo("MasterDisplayUI") },
			{ eChildSceneID.MenuTopUI, new SceneInfo("Menu_MenuTopUI") },
			{ eChildSceneID.MenuUserInfomationUI, new SceneInfo("Menu_UserInfomationUI") },
			{ eChildSceneID.MenuFriendUI, new SceneInfo("Menu_FriendUI") },
			{ eChildSceneID.MenuLibraryUI, new SceneInfo("Menu_LibraryUI") },
			{ eChildSceneID.MenuOptionUI, new SceneInfo("Menu_OptionUI") },
			{ eChildSceneID.MenuNotificationUI, new SceneInfo("Menu_NotificationUI") },
			{ eChildSceneID.MenuSupportUI, new SceneInfo("Menu_SupportUI") },
			{ eChildSceneID.MenuLibraryWordUI, new SceneInfo("Menu_LibraryWordUI") },
			{ eChildSceneID.MenuLibraryEventUI, new SceneInfo("Menu_LibraryEventUI") },
			{ eChildSceneID.MenuLibraryOriginalCharaUI, new SceneInfo("Menu_LibraryOriginalCharaUI") },
			{ eChildSceneID.MenuPlayerMoveConfiguration, new SceneInfo("Menu_PlayerMoveConfigurationUI") },
			{ eChildSceneID.MenuPurchaseHistory, new SceneInfo("Menu_PurchaseHistoryUI") },
			{ eChildSceneID.MenuHelpUI, new SceneInfo("Menu_HelpUI") },
			{ eChildSceneID.PresentUI, new SceneInfo("Present_PresentUI") },
			{ eChildSceneID.StaminaShopUI, new SceneInfo("StaminaShopUI") },
			{ eChildSceneID.GemShopUI, new SceneInfo("GemShopUI") },
			{ eChildSceneID.RewardUI, new SceneInfo("RewardUI") },
			{ eChildSceneID.LoginBonusUI, new SceneInfo("LoginBonus_LoginBonusUI") },
			{ eChildSceneID.FilterUI, new SceneInfo("Filter_FilterUI") },
			{ eChildSceneID.ScrollFilterUI, new SceneInfo("Filter_ScrollFilterUI") },
			{ eChildSceneID.SortUI, new SceneInfo("Sort_SortUI") },
			{ eChildSceneID.InfoUI, new SceneInfo("InfoUI") },
		}; 
		
		
		/// <summary>
		/// Prefix for sub-scene AssetBundle paths; SceneLoader puts it before the scene name and
		/// adds ".muast" after.
		/// </summary>
		public const string CHILD_SCENE_DIR = "Scene/Child/";
		
		/// <summary>
		/// シーンID
		/// </summary>
		public enum eSceneID
		{
			/// <summary>
			/// Marks no scene. It has no entry in SCENE_INFOS, so passing it to SceneLoader's
			/// lookups throws.
			/// </summary>
			None = -1,
			
			/// <summary>
			/// Set to zero explicitly so that, after None at -1, the remaining IDs count up from
			/// zero.
			/// </summary>
			Title = 0,
			Download,
			Signup,

			/// <summary>
			/// From here through MoviePlay every scene is an AssetBundle scene that SceneLoader
			/// fetches through its resource handler.
			/// </summary>
			Town,
			Room,
			Quest,
			Edit,
			Battle,
			ADV,
			Training,
			Gacha,
			GachaPlay,
			Shop,
			Menu,
			Present,
			MoviePlay,

			/// <summary>
			/// Count of real scene IDs, 16 here; like None, it has no SCENE_INFOS entry.
			/// </summary>
			Num,
		};
		
		/// <summary>
		/// Each ID from Title to MoviePlay has an entry. Only Title, Download and Signup pass
		/// false, so SceneLoader loads them by name through SceneManager in Single mode rather than
		/// through the resource handler.
		/// </summary>
		public static readonly Dictionary<eSceneID, SceneInfo> SCENE_INFOS = new Dictionary<eSceneID, SceneInfo>()
		{
			{ eSceneID.Title, new SceneInfo("Title", false) },	// タイトルはマップ遷移せずに、一発目のシーンになるので、AssetBundle化しない
			{ eSceneID.Download, new SceneInfo("Download", false) },	// ダウンロードシーンはマップ遷移せずに、一発目のシーンになるので、AssetBundle化しない
			{ eSceneID.Signup, new SceneInfo("Signup", false) },	// サインアップもAssetBundle化しない
			{ eSceneID.Town, new SceneInfo("Town") },
			{ eSceneID.Room, new SceneInfo("Room") },
			{ eSceneID.Quest, new SceneInfo("Quest") },
			{ eSceneID.Edit, new SceneInfo("Edit") },
			{ eSceneID.Battle, new SceneInfo("Battle") },
			{ eSceneID.ADV, new SceneInfo("ADV") },
			{ eSceneID.Training, new SceneInfo("Training") },
			{ eSceneID.Gacha, new SceneInfo("Gacha") },
			{ eSceneID.GachaPlay, new SceneInfo("GachaPlay") },
			{ eSceneID.Shop, new SceneInfo("Shop") },
			{ eSceneID.Menu, new SceneInfo("Menu") },
			{ eSceneID.Present, new SceneInfo("Present") },
			{ eSceneID.MoviePlay, new SceneInfo("MoviePlay") },
		};

    }
}
