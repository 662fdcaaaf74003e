// Master-data ids and values the stand-in server hands out; keep them in step with assets/.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public static class Master
	{
		// ePresentType の値
		public const int PresentChara = 1, PresentItem = 2, PresentWeapon = 3, PresentTownFacility = 4, PresentRoomObject = 5,
			PresentMasterOrb = 6, PresentKRRPoint = 7, PresentGold = 8, PresentUnlimitedGem = 9, PresentLimitedGem = 10;

		// 新規プレイヤー
		public const long StartGold = 10000;
		public const long StartLimitedGem = 300;
		public const long StaminaMax = 50;
		// 始めのスタミナ: 第1章のクエスト (5) 1回分、第2章 (8) には足りない
		public const long StartStamina = 7;
		public const int StaminaRecastSec = 300;
		public const int WeaponLimit = 50, FacilityLimit = 50, RoomObjectLimit = 50, SupportLimit = 3, PartyCost = 100;
		public const int BattlePartyNum = 3, PartySlotNum = 5;
		// サポート編成の枠数 (EquipWeaponManagedSupportPartyController.PARTYPANEL_CHARA_ALL)、空き枠は -1
		public const int SupportSlotNum = 8;
		// 初期キャラクターとそのクラスの初期武器 (ClassListDB)
		public static readonly (int chara, int weapon)[] StartCharacters = { (1000000, 1000), (1001000, 1001), (1002000, 1002) };
		public static readonly int StartMasterOrb = 1;
		// 登録記念のプレゼントのマスターオーブ (MasterOrbListDB の2つめ)
		public static readonly int SignupMasterOrb = 2;
		// 限界突破の素材 (アイテム4) とスタミナ回復のドリンク (アイテム3) は1回分, 進化の素材 (アイテム5) は Cleo の1回分
		public static readonly (int id, int amount)[] StartItems = { (1, 10), (2, 5), (3, 1), (4, 1), (5, 1) };

		// キャラクターID -> 名前付きタイプ
		public static readonly Dictionary<int, int> CharaNamedType = new Dictionary<int, int>
		{
			{ 1000000, 0 }, { 1000001, 0 }, { 1001000, 1 }, { 1002000, 2 }, { 1002001, 2 }, { 1003000, 3 }, { 1004000, 4 },
		};
		// キャラクターID -> 初期のレベル上限 (CharaListDB m_InitLimitLv)、無ければ CharaInitLimitLevel
		public static readonly Dictionary<int, int> CharaInitLimitLv = new Dictionary<int, int> { { 1000001, 40 }, { 1002000, 2 }, { 1002001, 10 } };

		// 進化: レシピID, 元キャラ, 進化先, ゴールド, アイテム, 個数 (CharaEvolutionListDB)
		public static readonly (int recipeId, int src, int dest, long gold, int itemId, int itemNum)[] Evolutions =
		{
			(0, 1000000, 1000001, 5000, 4, 5), (1, 1000000, 1000001, 5000, 4, 3),
			(2, 1002000, 1002001, 5000, 5, 1), (3, 1002000, 1002001, 5000, 4, 3),
		};

		// 限界突破: レシピID -> 回数ごとのゴールド, アイテム4の個数, レベル上限の上がり幅 (CharaLimitBreakListDB)。キャラのレシピ (CharaListDB)、無ければ 0
		public static readonly Dictionary<int, (long gold, int itemNum, int lvUp)[]> LimitBreaks = new Dictionary<int, (long, int, int)[]>
		{
			{ 0, new[] { (1000L, 1, 5), (2000L, 2, 5), (3000L, 3, 5), (4000L, 4, 5) } }, { 1, new[] { (1000L, 1, 1) } },
		};
		public static readonly Dictionary<int, int> CharaLimitBreakRecipe = new Dictionary<int, int> { { 1002000, 1 } };
		public const int LimitBreakItem = 4;

		public const int CharaInitLimitLevel = 30, CharaMaxLevel = 40, WeaponMaxLevel = 20;
		// キャラ強化素材: アイテムID -> (属性, 経験値) (ItemListDB 種類0 の m_TypeArgs), 同属性の倍率 (StarDefineDB 0), キャラの属性 (CharaListDB)
		public static readonly Dictionary<int, (int element, int exp)> UpgradeItems = new Dictionary<int, (int, int)> { { 1, (0, 100) } };
		public const double SameElementBonus = 1.2;
		public static readonly Dictionary<int, int> CharaElement = new Dictionary<int, int>
		{
			{ 1000000, 0 }, { 1000001, 0 }, { 1001000, 1 }, { 1002000, 2 }, { 1002001, 2 }, { 1003000, 3 }, { 1004000, 4 },
		};
		// CharaExpDB: レベル lv から次までの経験値と, 素材1個あたりのゴールド (30 行, 越えるレベルは最後の行)
		public static long CharaNextExp(int lv) => 50 + 50L * Math.Min(lv, 30);
		public static long CharaUpgradeGold(int lv) => 100L * Math.Min(lv, 30);
		// 武器強化素材: アイテムID -> 経験値 (ItemListDB 種類3 の m_TypeArgs[0]), ボーナス素材 (WeaponListDB m_BonusItemIDs) の倍率 (StarDefineDB 28)
		public static readonly Dictionary<int, int> WeaponUpgradeItems = new Dictionary<int, int> { { 2, 300 } };
		public static readonly int[] WeaponBonusItems = { 2 };
		public const double WeaponBonus = 1.5;
		// WeaponExpDB: レベル lv から次までの経験値と, 素材1個あたりのゴールド
		public static long WeaponNextExp(int lv) => 25 + 25L * lv;
		public static long WeaponUpgradeGold(int lv) => 50L * lv;
		// MasterOrbExpDB: レベル lv から次までの経験値, MasterOrbListDB のレベル上限
		public static long MasterOrbNextExp(int lv) => 100L * lv;
		public const int MasterOrbLimitLevel = 10;
		// NamedFriendshipExpDB (表0): 仲良し度 lv から次までの経験値, 最大の仲良し度
		public static long FriendshipNextExp(int lv) => 100L * lv;
		public const int FriendshipLimitLevel = 5;
		// MasterRankDB: ランク lv から次までの経験値, 行数が最大のランク (UIUtility.GetMasterMaxLv)
		public static long RankNextExp(int lv) => 100L * lv;
		public const int RankMaxLevel = 30;

		// ガチャ: id, 名前, 1回(ジェム), 10回(ジェム), 排出キャラ
		public static readonly (int id, string name, int gem1, int gem10, int[] pool)[] Gachas =
		{
			(1, "ガチャ", 25, 250, new[] { 1000000, 1001000, 1002000, 1003000, 1004000 }),
		};

		// 武器レシピ: レシピID, 武器ID, ゴールド, 素材アイテム, 個数 (WeaponRecipeListDB)
		public static readonly (int recipeId, int weaponId, long gold, int itemId, int itemNum)[] WeaponRecipes =
		{
			(1, 1100, 1000, 2, 3), (2, 1001, 300, 2, 1),
		};

		// アイテム交換: id, 交換元アイテム, 個数, 交換先の種類, ID, 個数
		public static readonly (int id, int srcItem, int srcAmount, int dstType, int dstId, int dstAmount)[] TradeRecipes =
		{
			(1, 1, 5, PresentGold, 0, 1000),
		};

		// クエスト: id, チャプター, スタミナ, ゴールド, プレイヤー経験値, キャラ経験値, ウェーブ (QuestWaveListDB)。1100010 はチュートリアル、1100040 は始めのパーティでは勝てない強敵 (ウェーブ4) で第2章に置き、第1章は勝てるクエストだけでクリアできる
		public static readonly (int id, int chapter, int stamina, long gold, long userExp, long charaExp, int[] waves)[] Quests =
		{
			(1100010, 1, 0, 100, 10, 50, new[] { 1 }), (1100020, 1, 5, 150, 15, 60, new[] { 1, 2 }), (1200010, 2, 8, 200, 20, 80, new[] { 2, 3 }),
			(1100030, 1, 0, 50, 5, 0, new int[0]), (1100040, 2, 5, 300, 30, 100, new[] { 4 }),
			(2000010, 0, 5, 150, 15, 60, new[] { 1 }),
		};
		// イベントクエスト: イベントID, グループID, グループ名, 種類 (eEventQuestType), クエストID (Quests のチャプター 0 のもの、ウェーブは 1100010 と同じ)
		public static readonly (int id, int groupId, string groupName, int eventType, int questId)[] EventQuests = { (1, 1, "イベント", 0, 2000010) };
		// お話だけのクエスト: クエストID, ADVListDB の ADV ID
		public static readonly (int questId, int advId)[] AdvOnlyQuests = { (1100030, 1) };
		public static readonly (int id, string name)[] Chapters = { (1, "第1章"), (2, "第2章") };

		// ミッション: id, 目標値, 報酬の種類 (eXlsMissionRewardType), 報酬ID, 個数 (MissionData)
		public static readonly (int id, int rateMax, int rewardType, int rewardNo, int rewardNum)[] Missions =
		{
			(1, 1, 1, 0, 1000), (2, 1, 2, 1, 3),
		};
		// eXlsMissionRewardType (None, Money, Item, LimitedGem, Stamina, Friendship, KRRPoint) -> ePresentType、0 は無し
		public static readonly int[] MissionRewardPresent = { 0, PresentGold, PresentItem, PresentLimitedGem, 0, 0, PresentKRRPoint };

		// ログインボーナス: id, 日ごとの品 (種類, ID, 個数)
		public static readonly (int type, int objId, int amount)[] LoginBonusDays =
		{
			(PresentGold, 0, 1000), (PresentItem, 1, 2), (PresentLimitedGem, 0, 50),
		};

		// ストア商品: id, sku, 名前, 価格, 石
		public static readonly (int id, string sku, string name, long price, long gem)[] Products =
		{
			(1, "gem_120", "ジェム120個", 120, 120),
		};

		// eTutorialSeq.Finish: チュートリアル終了 (step/add の -1) で記録するステップ
		public const int TutorialFinish = 7;
		// eTutorialSeq.ADVGachaPrevPlayed_NextIsGachaPlay: チュートリアルのガチャが送るステップ
		public const int TutorialGachaStep = 4;
		// eTutorialSeq.GachaPlayed_NextIsGachaDecide: tutorial/party/set が送るステップ。これを記録するまではチュートリアルのガチャ
		public const int TutorialPartyStep = 5;
		// eTutorialTipsListDB.Town_001 - Town_004: 街のチュートリアル (TutorialManager.CalcTownTutorialStep) はこの全部を見るまで続き、その間の建築はただ
		public static readonly int[] TownTutorialTips = { 12, 13, 14, 15 };

		// ガチャの引き方 (GachaDefine.ePlayType の値)
		public const int DrawUnlimited = 0, DrawGem1 = 1, DrawGem10 = 2, DrawItem = 3;
		public const int GachaUnlimitedGem = 5, GachaItemId = 4, GachaItemAmount = 1;

		// ルームオブジェクトのアクセスキー (カテゴリ*1000+ID、RoomObjectListDB)
		public static readonly int[] RoomObjects = { 1, 2, 3, 3001, 10001, 11001, 12001 };
		// 購入価格 (RoomObjectListDB m_BuyAmount)、アクセスキー -> ゴールド
		public static readonly Dictionary<int, long> RoomObjectBuyAmount = new Dictionary<int, long>
		{
			{ 1, 100 }, { 2, 100 }, { 3, 30000 }, { 3001, 100 }, { 10001, 0 }, { 11001, 0 }, { 12001, 0 },
		};
		// 売却価格 (RoomObjectListDB m_SellAmount)、アクセスキー -> ゴールド
		public static readonly Dictionary<int, long> RoomObjectSellAmount = new Dictionary<int, long>
		{
			{ 1, 50 }, { 2, 30 }, { 3, 50 }, { 3001, 50 }, { 10001, 0 }, { 11001, 0 }, { 12001, 0 },
		};
		// ルームのチュートリアルのTips (eTutorialTipsListDB Room_001, Room_002, Room_003)
		public static readonly int[] RoomTutorialTips = { 16, 17, 18 };

		// 売却価格 (ゴールド): アイテム (ItemListDB)、武器 (WeaponListDB)、それ以外
		public static readonly Dictionary<int, long> ItemSalePrice = new Dictionary<int, long> { { 1, 10 }, { 2, 20 }, { 3, 0 }, { 4, 50 }, { 5, 50 } };
		public static readonly Dictionary<int, long> WeaponSalePrice = new Dictionary<int, long> { { 1100, 500 } };
		public const long WeaponDefaultSalePrice = 100, FacilitySalePrice = 100;
		// 街の施設: 施設ID -> レベルアップ表 (TownObjListDB m_LevelUpListID)、表 -> レベル1から順のゴールド (TownObjLvUpDB m_ExtensionKey)
		public static readonly Dictionary<int, int> FacilityLevelUpList = new Dictionary<int, int>
		{
			{ 1, 3 }, { 2, 3 }, { 3, 3 }, { 4, 3 }, { 5, 3 }, { 6, 3 }, { 7, 5 }, { 101, 1 }, { 102, 2 }, { 103, 3 }, { 104, 4 }, { 201, 3 }, { 202, 3 },
		};
		public static readonly Dictionary<int, long[]> FacilityLevelGold = new Dictionary<int, long[]>
		{
			{ 1, new[] { 100L, 200, 300 } }, { 2, new[] { 20000L, 200, 300 } }, { 3, new[] { 100L, 200, 300 } }, { 4, new[] { 100L, 200, 300 } }, { 5, new[] { 100L, 200 } },
		};
		// 施設の収穫: 番号 -> 種類 (1 ゴールド, 2 アイテム), アイテムID, 1回の数 (FieldItemDropListDB)
		public static readonly Dictionary<int, (int category, int objectId, int num)> FacilityDrops = new Dictionary<int, (int, int, int)>
		{
			{ 1, (1, 1, 1) }, { 0, (2, 1, 1) },
		};
		// 建築・レベルアップの待ちを終える石の数 (StarDefineDB ReduceBuildTimeTownFacilityAmount、確認に出る数)
		public const long QuickGem = 10;
		// 上限の拡張の石の数、増える数と拡張の回数の最大 (StarDefineDB 14・13・15 武器、17・16・18 ルームオブジェクト、26・25・27 施設)
		public static readonly (long gem, int num, int max) WeaponLimitAdd = (10, 10, 200), RoomObjectLimitAdd = (10, 10, 200), FacilityLimitAdd = (1, 5, 10);
		// スタミナ回復: ジェムでの全回復の石の数 (StarDefineDB StaminaAdditiveAmount)、回復アイテム ID -> 最大値の割合 (ItemListDB 種類2 の m_TypeArgs[0])
		public const long StaminaAddGem = 10;
		public static readonly Dictionary<int, int> StaminaItemPercent = new Dictionary<int, int> { { 3, 50 } };
		// バトルのコンティニューの石の数 (StarDefineDB BattleContinueAmount)
		public const long BattleContinueGem = 5;
	}
}
