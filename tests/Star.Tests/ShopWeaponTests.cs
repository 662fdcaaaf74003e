/*
 * Exercises the shop manager's weapon, trade and build requests against the game server fixture,
 * checking gold, gems, items and limits on the player's data after each answer. Request-level
 * tests wait on a done flag set in the callback. Screen-level tests tap paths in order, waiting
 * until each is shown. Tests that must prove storage save the data folder and check again after
 * LogInAgain.
 */
using System.Collections.Generic;
using System.Linq;
using Star;
using Xunit;

public class ShopWeaponTests
{
	// レシピ1 (1000 ゴールド, スターオア3個) で Star Blade を作る. 新規プレイヤーの武器は初期武器だけなので, 強化と売却はこれを使う.
	private static UserWeaponData MakeStarBlade()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		bool done = false;
		GameSystem.Inst.ShopMng.Request_WeaponMake(1, (p, r) => done = true);
		GameServerFixture.RunUntil(() => done);
		// Single fails unless exactly one owned weapon has WeaponID 1100, which the test takes to
		// be the made blade.
		return GameSystem.Inst.UserDataMng.UserWeaponDatas.Single(w => w.Param.WeaponID == 1100);
	}

	// 武器強化: ボーナス素材のスターオア2個. 覚えたレベルと経験値は強化画面の予測 (EditUtility.SimulateWeaponLv) と同じ.
	[Fact]
	public void UpgradeWithTwoBonusOresIsStoredAsTheGameSimulatesIt()
	{
		UserWeaponData blade = MakeStarBlade();
		long mngID = blade.Param.MngID;
		UserDataManager mng = GameSystem.Inst.UserDataMng;
		// A new player's 10000 gold less the recipe's 1000.
		Assert.Equal(10000L - 1000L, mng.UserData.Gold);

		bool done = false;
		// Item 2 with count 2; GetItemNum(2) is 0 afterwards, so the player held exactly these
		// two.
		GameSystem.Inst.ShopMng.Request_WeaponUpgrade(mngID, new List<int> { 2 }, new List<int> { 2 }, (p, r) => done = true);
		GameServerFixture.RunUntil(() => done);

		// The lv and exp from the simulation must equal what the server stored; got isn't checked.
		EditUtility.SimulateWeaponLv(1100, blade.Param.MaxLv, 0, 900, out int lv, out long exp, out long got);
		UserWeaponData after = mng.GetUserWpnData(mngID);
		// Pinning level 8 makes the test fail if the simulation and the server change together.
		Assert.Equal(8, lv);
		Assert.Equal(lv, after.Param.Lv);
		Assert.Equal(exp, after.Param.Exp);
		// The upgrade itself costs 100 gold.
		Assert.Equal(10000L - 1000L - 100L, mng.UserData.Gold);
		Assert.Equal(0, mng.GetItemNum(2));
	}

	// 武器売却: 売った武器は一覧から消え, WeaponListDB の売値 500 がゴールドに加わる.
	[Fact]
	public void SaleRemovesTheWeaponAndPaysItsPrice()
	{
		long mngID = MakeStarBlade().Param.MngID;

		bool done = false;
		GameSystem.Inst.ShopMng.Request_WeaponSale(new List<long> { mngID }, (p, r) => done = true);
		GameServerFixture.RunUntil(() => done);

		Assert.Null(GameSystem.Inst.UserDataMng.GetUserWpnData(mngID));
		// 9000 after making, plus 500, gives 9500.
		Assert.Equal(10000L - 1000L + 500L, GameSystem.Inst.UserDataMng.UserData.Gold);
	}

	// アイテム交換: レシピ1 (アップグレードシード5個で1000ゴールド). 交換の回数は記録され, 次の一覧に出る.
	[Fact]
	public void TradeIsStoredWithItsCount()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		ShopManager shop = GameSystem.Inst.ShopMng;
		bool done = false;
		// The list is fetched before and after the trade, and m_TotalTradeCount is read only from
		// the second fetch.
		shop.Request_GetTradeRecipe((p, r) => done = true);
		GameServerFixture.RunUntil(() => done);

		done = false;
		shop.Request_Trade(1, 0, (p, r) => done = true);
		GameServerFixture.RunUntil(() => done);
		Assert.Equal(10000L + 1000L, GameSystem.Inst.UserDataMng.UserData.Gold);
		Assert.Equal(5, GameSystem.Inst.UserDataMng.GetItemNum(1));

		done = false;
		shop.Request_GetTradeRecipe((p, r) => done = true);
		GameServerFixture.RunUntil(() => done);
		Assert.Equal(1, shop.GetTradeData(1).m_TotalTradeCount);
	}

	// 交換の一覧: 行が開く確認は交換のあとも開いたままで, その間一覧の行は隠れる. 戻るボタンは確認, 一覧, 交換のトップ, ショップのトップの順に戻り, 町に出る
	[Fact]
	public void TheTradesBackButtonLeadsFromItsConfirmThroughTheShopToTheTown()
	{
		const string BACK = "GameSystem/m_GlobalUI/m_MainGroup/m_BackButton", ROW = "ShopTradeListUI/m_MainGroup/m_Scroll/m_Content/m_TradeItem(Clone)/m_Button", EXEC = "ShopTradeListUI/m_ConfirmGroup/m_Src0/m_ExecButton";
		GameServerFixture.SignUpAndLogIn("Alice");
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Shop);
		// Tapping in this order goes shop top, trade top, a row, exec, then Yes and OK in the
		// common message window.
		foreach (string path in new[] { "ShopTopUI/m_TradeButton", "ShopTradeTopUI/m_TradeButton", ROW, EXEC, "GameSystem/m_CommonMessageWindow/m_YesButton", "GameSystem/m_CommonMessageWindow/m_OKButton" })
		{
			GameServerFixture.RunUntilShown(path);
			GameServerFixture.Tap(path);
		}
		// Item 1 at 5 matches what the request-level trade test asserts, so the wait ends once the
		// trade is stored and the exec button is still ready.
		GameServerFixture.RunUntil(() => GameSystem.Inst.UserDataMng.GetItemNum(1) == 5 && GameServerFixture.IsReady(EXEC));
		Assert.False(GameServerFixture.IsReady(ROW));
		foreach (string screen in new[] { ROW, "ShopTradeTopUI/m_TradeButton", "ShopTopUI/m_TradeButton" })
		{
			GameServerFixture.Tap(BACK);
			// Each tap must reach the next screen up, with the back button ready again, before the
			// next tap is sent.
			GameServerFixture.RunUntil(() => GameServerFixture.IsReady(screen) && GameServerFixture.IsReady(BACK), screen);
		}
		GameServerFixture.Tap(BACK);
		GameServerFixture.RunUntil(() => UnityEngine.Object.FindObjectOfType<TownMain>() != null);
	}

	// 建設のトップ: ショップのトップの建設ボタンから開き, ルームオブジェクトの上限の拡張は確認に出るとおり石10個で10増え, 記録される
	[Fact]
	public void TheBuildButtonsRoomObjectLimitExtensionIsStoredAsItsConfirmShows()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		// The folder is saved so LogInAgain can reread the limit and gems from stored data.
		string save = UnityEngine.EngineLoop.DataFolder;
		UserData user = GameSystem.Inst.UserDataMng.UserData;
		long gem = user.Gem;
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Shop);
		foreach (string path in new[] { "ShopTopUI/m_BuildButton", "ShopBuildTopUI/m_LimitExtendButton", "GameSystem/m_CommonMessageWindow/m_YesButton" })
		{
			GameServerFixture.RunUntilShown(path);
			GameServerFixture.Tap(path);
		}
		// 60 is 10 more than the 50 the player starts with, matching the confirm's 10.
		GameServerFixture.RunUntil(() => user.RoomObjectLimit == 60);
		Assert.Equal(gem - 10, user.Gem);

		GameServerFixture.LogInAgain(save);
		Assert.Equal(60, GameSystem.Inst.UserDataMng.UserData.RoomObjectLimit);
		Assert.Equal(gem - 10, GameSystem.Inst.UserDataMng.UserData.Gem);
	}
	// 上限の拡張の文言: 武器の上限の拡張は確認と結果に文言が出て, マスターデータの石10個で10増える. 施設の上限の拡張は10回で最大に達し, 断りの文言が出る
	[Fact]
	public void TheLimitExtensionsShowTheirTexts()
	{
		const string YES = "GameSystem/m_CommonMessageWindow/m_YesButton", OK = "GameSystem/m_CommonMessageWindow/m_OKButton", TOWN = "ShopBuildTopUI/m_LimitExtendTownButton";
		GameServerFixture.SignUpAndLogIn("Alice");
		UserData user = GameSystem.Inst.UserDataMng.UserData;
		long gem = user.Gem;
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Shop);
		GameServerFixture.RunUntilShown("ShopTopUI/m_WeaponButton");
		GameServerFixture.Tap("ShopTopUI/m_WeaponButton");
		GameServerFixture.RunUntilShown("ShopWeaponTopUI");
		// Handler index 3 opens the weapon limit confirm, as the message asserted below shows.
		GameServerFixture.Call("ShopWeaponTopUI", "OnClickMainButtonCallBack 3");
		GameServerFixture.RunUntilShown(YES);
		Assert.Equal("Spend 10 to hold 10 more weapons?", Message());
		GameServerFixture.Tap(YES);
		// Both the new limit and the result's OK must hold before the result text is read.
		GameServerFixture.RunUntil(() => user.WeaponLimit == 60 && GameServerFixture.IsReady(OK));
		Assert.Equal("The weapon limit was raised.", Message());
		Assert.Equal(gem - 10, user.Gem);
		GameServerFixture.Tap(OK);
		GameServerFixture.RunUntilShown("GameSystem/m_GlobalUI/m_MainGroup/m_BackButton");
		GameServerFixture.Tap("GameSystem/m_GlobalUI/m_MainGroup/m_BackButton");
		GameServerFixture.RunUntilShown("ShopTopUI/m_BuildButton");
		GameServerFixture.Tap("ShopTopUI/m_BuildButton");
		// Each round waits for FacilityLimitCount to equal its round number before tapping OK, so
		// the count runs from 1 to 10.
		for (int i = 1; i <= 10; i++)
		{
			foreach (string path in new[] { TOWN, YES })
			{
				GameServerFixture.RunUntilShown(path);
				GameServerFixture.Tap(path);
			}
			GameServerFixture.RunUntil(() => user.FacilityLimitCount == i && GameServerFixture.IsReady(OK));
			GameServerFixture.Tap(OK);
		}
		// The eleventh tap brings only an OK with the refusal, and the limit stays at 100.
		GameServerFixture.RunUntilShown(TOWN);
		GameServerFixture.Tap(TOWN);
		GameServerFixture.RunUntilShown(OK);
		Assert.Equal("The facility limit cannot be raised any further.", Message());
		Assert.Equal(100, user.FacilityLimit);
	}

	private static string Message()
	{
		return GameServerFixture.Find("GameSystem/m_CommonMessageWindow/m_MessageText").GetComponent<UnityEngine.UI.Text>().text;
	}

	// 建設の購入: 部屋のチュートリアルの後, 建設ボタンの購入一覧で Round Table (Desk 2) をしまう分に買うと, マスターデータの価格が引かれ, 戻ると建設の画面
	[Fact]
	public void TheBuildShopsBuyListStoresARoundTableAtItsPrice()
	{
		const string BACK = "GameSystem/m_GlobalUI/m_MainGroup/m_BackButton";
		GameServerFixture.SignUpAndLogIn("Alice");
		string save = UnityEngine.EngineLoop.DataFolder;
		UserData user = GameSystem.Inst.UserDataMng.UserData;
		// These are the same three tips that RoomVisitTests passes before entering a room.
		foreach (eTutorialTipsListDB tip in new[] { eTutorialTipsListDB.Room_001, eTutorialTipsListDB.Room_002, eTutorialTipsListDB.Room_003 })
		{
			GameSystem.Inst.TutorialMng.OpenTipsWindow(tip);
			GameServerFixture.RunUntil(() => GameSystem.Inst.TutorialTipsUI.IsIdle());
			GameServerFixture.Tap("GameSystem/m_TutorialTipsUI/m_CloseButton");
			GameServerFixture.RunUntil(() => GameSystem.Inst.TutorialMng.IsOccurredTips(tip));
		}
		long gold = user.Gold;
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Shop);
		foreach (string path in new[] { "ShopTopUI/m_BuildButton", "ShopBuildTopUI/m_BuyButton", "RoomShopListUI/m_ObjListGroup/m_Scroll/m_Content/ObjItem(Clone)/m_ShopObj/m_BuyButton#2", "RoomShopListUI/m_ConfirmGroup/m_StoreButton", "RoomShopListUI/m_BuyWindow/m_YesButton" })
		{
			GameServerFixture.RunUntilShown(path);
			GameServerFixture.Tap(path);
		}
		// Expected gold uses Desk 2's m_BuyAmount from master data, so the test follows that
		// price.
		GameServerFixture.RunUntil(() => user.Gold == gold - RoomObjectListUtil.GetObjectParam(eRoomObjectCategory.Desk, 2).m_BuyAmount);
		GameServerFixture.RunUntil(() => GameServerFixture.IsReady(BACK));
		GameServerFixture.Tap(BACK);
		GameServerFixture.RunUntil(() => GameServerFixture.IsReady("ShopBuildTopUI/m_BuyButton"));

		GameServerFixture.LogInAgain(save);
		// After rereading, exactly one manage ID is stored for Desk 2.
		Assert.Single(UserRoomUtil.GetUserRoomObjData(eRoomObjectCategory.Desk, 2).m_MngIDList);
	}
}
