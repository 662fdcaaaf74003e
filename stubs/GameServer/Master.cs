// Master-data ids and values the stand-in server hands out; keep them in step with assets/.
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
		public const long StartUnlimitedGem = 300;
		public const long StaminaMax = 50;
		public const int StaminaRecastSec = 300;
		public const int WeaponLimit = 50, FacilityLimit = 50, RoomObjectLimit = 50, SupportLimit = 3, PartyCost = 100;
		public const int BattlePartyNum = 3, PartySlotNum = 5;
		public static readonly int[] StartCharacters = { 1001, 1002, 1003 };
		public static readonly int StartMasterOrb = 1;
		public static readonly (int id, int amount)[] StartItems = { (1, 10), (2, 5) };

		// キャラクターID -> 名前付きタイプ
		public static readonly Dictionary<int, int> CharaNamedType = new Dictionary<int, int>
		{
			{ 1001, 1 }, { 1002, 2 }, { 1003, 3 }, { 1004, 4 }, { 1005, 5 }, { 1006, 6 },
		};

		// キャラ強化: アイテム1個あたりの経験値, 1レベルの経験値, 1個あたりのゴールド
		public const long ExpPerItem = 100, ExpPerLevel = 100, GoldPerItem = 100;
		public const int CharaMaxLevel = 40, WeaponMaxLevel = 20;

		// ガチャ: id, 名前, 1回(ジェム), 10回(ジェム), 排出キャラ
		public static readonly (int id, string name, int gem1, int gem10, int[] pool)[] Gachas =
		{
			(1, "ガチャ", 25, 250, new[] { 1001, 1002, 1003, 1004, 1005, 1006 }),
		};

		// 武器レシピ: レシピID, 武器ID, ゴールド
		public static readonly (int recipeId, int weaponId, long gold)[] WeaponRecipes =
		{
			(1, 1, 100), (2, 2, 300),
		};

		// アイテム交換: id, 交換元アイテム, 個数, 交換先の種類, ID, 個数
		public static readonly (int id, int srcItem, int srcAmount, int dstType, int dstId, int dstAmount)[] TradeRecipes =
		{
			(1, 1, 5, PresentGold, 0, 1000),
		};

		// クエスト: id, チャプター, スタミナ, ゴールド, プレイヤー経験値, キャラ経験値
		public static readonly (int id, int chapter, int stamina, long gold, long userExp, long charaExp)[] Quests =
		{
			(1, 1, 5, 100, 10, 50), (2, 1, 5, 150, 15, 60), (3, 2, 8, 200, 20, 80),
		};
		public static readonly (int id, string name)[] Chapters = { (1, "第1章"), (2, "第2章") };

		// ミッション: id, 目標値, 報酬の種類, 報酬ID, 個数
		public static readonly (int id, int rateMax, int rewardType, int rewardNo, int rewardNum)[] Missions =
		{
			(1, 1, PresentGold, 0, 500), (2, 3, PresentItem, 1, 3),
		};

		// ログインボーナス: id, 日ごとの品 (種類, ID, 個数)
		public static readonly (int type, int objId, int amount)[] LoginBonusDays =
		{
			(PresentGold, 0, 1000), (PresentItem, 1, 2), (PresentUnlimitedGem, 0, 50),
		};

		// ストア商品: id, sku, 名前, 価格, 石
		public static readonly (int id, string sku, string name, long price, long gem)[] Products =
		{
			(1, "gem_120", "ジェム120個", 120, 120),
		};

		// ガチャの引き方 (GachaDefine.ePlayType の値)
		public const int DrawUnlimited = 0, DrawGem1 = 1, DrawGem10 = 2, DrawItem = 3;
		public const int GachaUnlimitedGem = 5, GachaItemId = 2, GachaItemAmount = 1;

		// ルームオブジェクトと施設のID
		public static readonly int[] RoomObjects = { 1, 2, 3 };

		// 売却価格 (ゴールド)
		public const long ItemSalePrice = 10, WeaponSalePrice = 50, RoomObjectPrice = 100, FacilitySalePrice = 100;
		public const long LimitAddGem = 50;
		public const int LimitAddNum = 5;
	}
}
