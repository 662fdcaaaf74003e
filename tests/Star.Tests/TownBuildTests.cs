using System.Linq;
using Star;
using UnityEngine;
using Xunit;

public class TownBuildTests
{
	// A start in a scene other than the title: GameSystem prepares and logs in with the save in the data folder.
	private static UserDataManager StartGame(string data)
	{
		EngineLoop.Reset();
		EngineLoop.DataFolder = data;
		// a new process: the town's owned facilities not read from the GameServer yet
		UserTownObjectData.SetConnect(false);
		GameServerFixture.Start();
		EngineLoop.RegisterScene("Town", () => new GameObject("GameSystem").AddComponent<GameSystem>());
		EngineLoop.LoadFirstScene("Town");
		GameServerFixture.RunUntil(() => GameSystem.Inst != null && GameSystem.Inst.IsAvailable());
		return GameSystem.Inst.UserDataMng;
	}

	// The town's own setup, in the order its builder makes it.
	internal static void EnterTown()
	{
		GameObject town = new GameObject("TownBuilder");
		ObjectResourceManager.SetUpManager(town);
		UserDataUtil.LinkUpUtil();
		TownNetComManager.SetUpManager(town, false);
		FieldMapManager.CheckWakeUpObject(town);
		GameServerFixture.RunUntil(() => TownNetComManager.IsSetUp() && FieldMapManager.IsSetUp());
	}

	[Fact]
	public void AnAreaBuiltInTheTownTutorialIsFreeAGoldMineAfterItIsChargedAsShownAndBothAreReadBackOnTheNextStart()
	{
		string data = System.IO.Directory.CreateTempSubdirectory().FullName;
		UserDataManager user = StartGame(data);
		long gold = user.UserData.Gold;

		EnterTown();
		int area = TownUtility.MakeBuildAreaID(1, 0), content = TownUtility.MakeBuildContentID(area), mine = TownUtility.MakeBuildPointID(1, 1);
		// A new player is in the town's tutorial: its build windows show a build at no cost.
		TutorialManager tutorial = GameSystem.Inst.TutorialMng;
		tutorial.CalcTownTutorialStep();
		Assert.True(tutorial.IsTownTutorial());
		FieldMapManager.AddTownBuildObject(area, 201, -1);
		GameServerFixture.RunUntil(() => user.UserTownData.GetBuildObjectDataAtBuildPointIndex(content) != null);
		Assert.Equal(gold, user.UserData.Gold);

		// The town's tips seen, the tutorial is over and a build costs what the master data says.
		foreach (eTutorialTipsListDB tip in new[] { eTutorialTipsListDB.Town_001, eTutorialTipsListDB.Town_002, eTutorialTipsListDB.Town_003, eTutorialTipsListDB.Town_004 })
		{
			bool opened = false, seen = false;
			tutorial.OpenTipsWindow(tip, () => seen = true, () => opened = true);
			GameServerFixture.RunUntil(() => opened);
			GameServerFixture.Tap("GameSystem/m_TutorialTipsUI/m_CloseButton");
			GameServerFixture.RunUntil(() => seen);
		}
		Assert.Equal(TutorialManager.eTownTutorialStep.None, tutorial.CalcTownTutorialStep());
		FieldMapManager.AddTownBuildObject(mine, 101, -1);
		// The build map takes the mine in once the town layout with it has been stored.
		GameServerFixture.RunUntil(() => user.UserTownData.GetBuildObjectDataAtBuildPointIndex(mine) != null && FieldMapManager.GetBuildState(user.UserTownData.GetBuildObjectDataAtBuildPointIndex(mine).m_ManageID) != null);
		long shown = TownUtility.GetTownObjectLevelUpConfirm(101, 1, TownDefine.eTownLevelUpConditionCategory.Gold);
		Assert.Equal(gold - shown, user.UserData.Gold);

		user = StartGame(data);
		Assert.Equal(201, user.UserTownData.GetBuildObjectDataAtBuildPointIndex(content).m_ObjID);
		Assert.Equal(101, user.UserTownData.GetBuildObjectDataAtBuildPointIndex(mine).m_ObjID);
		Assert.Equal(gold - shown, user.UserData.Gold);
	}

	[Fact]
	public void ALevelUpStartedAfterARestartRaisesTheLevelThatTheNextStartShows()
	{
		string data = System.IO.Directory.CreateTempSubdirectory().FullName;
		UserDataManager user = StartGame(data);
		EnterTown();
		int mine = TownUtility.MakeBuildPointID(1, 1);
		FieldMapManager.AddTownBuildObject(mine, 101, -1);
		GameServerFixture.RunUntil(() => user.UserTownData.GetBuildObjectDataAtBuildPointIndex(mine) != null && FieldMapManager.GetBuildState(user.UserTownData.GetBuildObjectDataAtBuildPointIndex(mine).m_ManageID) != null);
		long id = user.UserTownData.GetBuildObjectDataAtBuildPointIndex(mine).m_ManageID;

		// The town, entered again, reads the owned facilities anew; the level-up's Yes, then a touch when the wait is over.
		StartGame(data);
		EnterTown();
		int level = UserTownUtil.GetTownObjData(id).Lv;
		FieldMapManager.ChangeTownBuildLevelWait(mine, id, false);
		bool done = false;
		FieldMapManager.ActiveBuildObject(id, false, ok => done = true);
		GameServerFixture.RunUntil(() => done);

		StartGame(data);
		Assert.Equal(level + 1, UserTownUtil.GetTownObjData(id).Lv);
	}

	// The room building's level-up button stays on during its wait: a second level-up then is refused (the error window) and charges nothing.
	[Fact]
	public void ASecondLevelUpOfTheRoomBuildingDuringItsWaitIsRefusedAndChargesNothing()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		string data = EngineLoop.DataFolder;
		ToTownPastItsTips();
		UserDataManager user = GameSystem.Inst.UserDataMng;
		long gold = user.UserData.Gold, shown = TownUtility.GetTownObjectLevelUpConfirm(7, 2, TownDefine.eTownLevelUpConditionCategory.Gold);
		UserTownData.BuildObjectData room = UserTownUtil.GetTownBuildData(TownDefine.ROOM_ACCESS_MNG_ID);
		FieldMapManager.ChangeTownBuildLevelWait(room.m_BuildPointIndex, room.m_ManageID, false);
		GameServerFixture.RunUntil(() => user.UserData.Gold == gold - shown);
		FieldMapManager.ChangeTownBuildLevelWait(room.m_BuildPointIndex, room.m_ManageID, false);
		GameServerFixture.RunUntil(() => Shown(OK) || user.UserData.Gold != gold - shown);

		GameServerFixture.LogInAgain(data);
		Assert.Equal(gold - shown, GameSystem.Inst.UserDataMng.UserData.Gold);
	}

	private const string FIELD = "TownMain/TownBuilder/TownField/Field(Clone)/Area1", MINE = FIELD + "/Area1Buf2/Buf_{0}(Clone)";
	private const string OK = "GameSystem/m_CommonMessageWindow/m_OKButton", TIP = "GameSystem/m_TutorialTipsUI/m_CloseButton";

	// A level-up finished by a touch shows the new level's model and, in the select window that the touch opens, its name, with no new visit.
	[Fact]
	public void AFinishedLevelUpShowsTheNewLevelsModelAndItsNameInTheTown()
	{
		UserTownData.BuildObjectData mine = TownWithAGoldMine();
		var window = GameServerFixture.Find("TownUI/m_SelectWindow").GetComponent<Star.UI.Town.TownObjSelectWindow>();
		foreach (int level in new[] { 2, 3 })
		{
			// the touch opens the select window, or collects the gold made meanwhile
			GameServerFixture.RunUntil(() => Shown("TownUI/m_SelectWindow/m_LvUp/m_LevelUpButton") || Touched(string.Format(MINE, "1010" + (level - 2))));
			GameServerFixture.Tap("TownUI/m_SelectWindow/m_LvUp/m_LevelUpButton");
			GameServerFixture.RunUntil(() => Shown("TownUI/m_ConfirmWindow/m_YesButton"));
			GameServerFixture.Tap("TownUI/m_ConfirmWindow/m_YesButton");
			// a touch when the wait is over finishes it
			GameServerFixture.RunUntil(() => mine.m_Lv == level || Touched(string.Format(MINE, "1010" + (level - 2))));
			GameServerFixture.RunUntil(() => Shown(string.Format(MINE, "1010" + (level - 1))) && window.IsIdle());
			Assert.Equal("Gold Mine(Lv." + level + ")", GameServerFixture.Find("TownUI/m_SelectWindow/m_NameTextObj").GetComponent<UnityEngine.UI.Text>().text);
		}
	}

	// Gold collected halfway between two drops keeps that half: the mine's time moves on by the drops collected, not to the collect's time.
	[Fact]
	public void GoldCollectedBetweenTwoDropsKeepsTheTimeMadeTowardTheNext()
	{
		UserTownData.BuildObjectData mine = TownWithAGoldMine();
		FieldObjDropItem.DropItemInfo info = new FieldObjDropItem.DropItemInfo();
		UserTownUtil.CalcTownBuildToDropItemState(ref info, mine.m_ManageID);
		long start = mine.m_ActionTime, gold = GameSystem.Inst.UserDataMng.UserData.Gold;
		GameServerFixture.RunUntil(() => ScheduleTimeUtil.GetSystemTimeMs() - start >= info.m_UpTime * 3 / 2);
		GameServerFixture.RunUntil(() => GameSystem.Inst.UserDataMng.UserData.Gold != gold || Touched(string.Format(MINE, "10100")));
		Assert.Equal(start + (GameSystem.Inst.UserDataMng.UserData.Gold - gold) * info.m_UpTime, mine.m_ActionTime);
	}

	/// <summary>サインアップからチュートリアルの Tips を見た街へ: Area1 のエリアと, その2つめのポイントに建ち終わった Gold Mine.</summary>
	private static UserTownData.BuildObjectData TownWithAGoldMine(bool party = false)
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		if (party)
		{
			// the tutorial's draw kept: its characters are the field party, out in the town
			bool done = false;
			GameSystem.Inst.TutorialMng.SetTutoarialSeq(eTutorialSeq.ADVGachaPrevPlayed_NextIsGachaPlay);
			GameSystem.Inst.Gacha.Request_GachaGetAll((w, r) => GameSystem.Inst.Gacha.Request_GachaPlay(1, GachaDefine.ePlayType.Gem10, (p, m) => GameSystem.Inst.TutorialMng.Request_TutorialPartySet(() => done = true)));
			GameServerFixture.RunUntil(() => done);
		}
		ToTownPastItsTips();
		UserTownData town = GameSystem.Inst.UserDataMng.UserTownData;
		// an area on Area1, then a Gold Mine on its second point, finished by a touch when its build time is over
		Build(0, "TownUI/m_ContentAreaWindow/m_Scroll/m_Content/AreaItem(Clone)/m_CustomButton", FIELD, () => town.GetBuildObjectDataAtBuildPointIndex(TownUtility.MakeBuildContentID(TownUtility.MakeBuildAreaID(1, 0))) != null);
		Build(1, "TownUI/m_BuildListWindow/m_Scroll/m_Content/BuildItem(Clone)/m_BuildObj/m_BuildButton", FIELD + "/Area1Buf2", () => Shown(string.Format(MINE, "10100")));
		UserTownData.BuildObjectData mine = Enumerable.Range(0, town.GetBuildObjectDataNum()).Select(town.GetBuildObjectDataAt).Single(b => b.m_ObjID == 101);
		GameObject building = GameServerFixture.Find(string.Format(MINE, "10100"));
		GameServerFixture.RunUntil(() => mine.m_IsOpen || Touched(string.Format(MINE, "10100")));
		// the finish's change of model played out: a new model in place of the building one
		GameServerFixture.RunUntil(() => Shown(string.Format(MINE, "10100")) && GameServerFixture.Find(string.Format(MINE, "10100")) != building);
		return mine;
	}

	private const string STORE = "TownUI/m_SelectWindow/m_Store/m_BuffStoreButton", MOVE = "TownUI/m_SelectWindow/m_Move/m_BuffMoveButton";
	private const string YES = "GameSystem/m_CommonMessageWindow/m_YesButton", STOCK = "TownUI/m_BuildListWindow/m_Scroll/m_Content/BuildItem(Clone)/m_StoreObj/";

	// A Gold Mine stored from its window waits in the build list's stock, its placement puts it on another point, and stored again it is sold there for the server's price.
	[Fact]
	public void AStoredGoldMineIsPlacedBackFromTheStockAndSoldThereForTheServersPrice()
	{
		UserTownData.BuildObjectData mine = TownWithAGoldMine();
		UserTownData town = GameSystem.Inst.UserDataMng.UserTownData;
		string third = FIELD + "/Area1Buf3/Buf_10100(Clone)";
		Store(string.Format(MINE, "10100"), mine.m_ManageID);
		OpenStock(STOCK + "m_PlacementButton");
		GameServerFixture.RunUntil(() => Shown("TownUI/m_ConfirmWindow/m_YesButton"));
		GameServerFixture.Tap("TownUI/m_ConfirmWindow/m_YesButton");
		GameServerFixture.RunUntil(() => Shown(third) || Touched(FIELD + "/Area1Buf3"));
		Assert.Equal(TownUtility.MakeBuildPointID(1, 4), town.GetBuildObjectDataAtBuildMngID(mine.m_ManageID).m_BuildPointIndex);

		Store(third, mine.m_ManageID);
		long gold = GameSystem.Inst.UserDataMng.UserData.Gold;
		OpenStock(STOCK + "m_SellButton");
		GameServerFixture.RunUntil(() => Shown("TownUI/m_ConfirmWindow/m_YesButton"));
		GameServerFixture.Tap("TownUI/m_ConfirmWindow/m_YesButton");
		GameServerFixture.RunUntil(() => UserTownUtil.GetTownObjData(mine.m_ManageID) == null);
		Assert.Equal(gold + GameServer.Master.FacilitySalePrice, GameSystem.Inst.UserDataMng.UserData.Gold);
	}

	// A tapped cancel during a move leaves the Gold Mine where it was; a tapped Move and a touch on a free point put it there.
	[Fact]
	public void ACancelledMoveLeavesTheGoldMineAndAMovePutsItOnTheTouchedPoint()
	{
		UserTownData.BuildObjectData mine = TownWithAGoldMine();
		int second = mine.m_BuildPointIndex;
		const string CANCEL = "TownUI/m_BuildPointGroup/m_BuildPointCancelButton";
		foreach (bool cancel in new[] { true, false })
		{
			GameServerFixture.RunUntil(() => Shown(MOVE) || Touched(string.Format(MINE, "10100")));
			GameServerFixture.Tap(MOVE);
			GameServerFixture.RunUntil(() => Shown(CANCEL));
			if (cancel)
			{
				GameServerFixture.Tap(CANCEL);
				GameServerFixture.RunUntil(() => !Shown(CANCEL));
				Assert.Equal(second, GameSystem.Inst.UserDataMng.UserTownData.GetBuildObjectDataAtBuildMngID(mine.m_ManageID).m_BuildPointIndex);
			}
		}
		GameServerFixture.RunUntil(() => Shown(FIELD + "/Area1Buf3/Buf_10100(Clone)") || Touched(FIELD + "/Area1Buf3"));
		Assert.Equal(TownUtility.MakeBuildPointID(1, 4), GameSystem.Inst.UserDataMng.UserTownData.GetBuildObjectDataAtBuildMngID(mine.m_ManageID).m_BuildPointIndex);
	}

	// Quick on a level-up's wait spends the gems that its last confirm shows, and the window names the new level at once.
	[Fact]
	public void AQuickFinishSpendsTheGemsShownAndTheWindowNamesTheNewLevelAtOnce()
	{
		UserTownData.BuildObjectData mine = TownWithAGoldMine();
		GameServerFixture.RunUntil(() => Shown("TownUI/m_SelectWindow/m_LvUp/m_LevelUpButton") || Touched(string.Format(MINE, "10100")));
		GameServerFixture.Tap("TownUI/m_SelectWindow/m_LvUp/m_LevelUpButton");
		GameServerFixture.RunUntil(() => Shown("TownUI/m_ConfirmWindow/m_YesButton"));
		GameServerFixture.Tap("TownUI/m_ConfirmWindow/m_YesButton");
		GameServerFixture.RunUntil(() => Shown("TownUI/m_SelectWindow/m_Quick/m_QuickButton"));
		GameServerFixture.Tap("TownUI/m_SelectWindow/m_Quick/m_QuickButton");
		GameServerFixture.RunUntil(() => Shown("TownUI/m_ConfirmWindow/m_YesButton"));
		GameServerFixture.Tap("TownUI/m_ConfirmWindow/m_YesButton");
		GameServerFixture.RunUntil(() => Shown(YES));
		long gem = GameSystem.Inst.UserDataMng.UserData.Gem;
		string shown = GameServerFixture.Find("GameSystem/m_CommonMessageWindow/m_MessageText").GetComponent<UnityEngine.UI.Text>().text;
		GameServerFixture.Tap(YES);
		var window = GameServerFixture.Find("TownUI/m_SelectWindow").GetComponent<Star.UI.Town.TownObjSelectWindow>();
		GameServerFixture.RunUntil(() => GameSystem.Inst.UserDataMng.UserData.Gem != gem && window.IsIdle() && Shown("TownUI/m_SelectWindow/m_NameTextObj"));
		Assert.Contains(" " + (gem - GameSystem.Inst.UserDataMng.UserData.Gem) + " gems", shown);
		Assert.Equal("Gold Mine(Lv.2)", GameServerFixture.Find("TownUI/m_SelectWindow/m_NameTextObj").GetComponent<UnityEngine.UI.Text>().text);
	}

	// A touched town character shows its words in a balloon: a line of its tweet list, named by its schedule; also when the
	// town is entered again from the training scene, where the characters are built after the town has started.
	[Fact]
	public void ATouchedTownCharacterShowsItsWordsAlsoAfterAReturnToTheTown()
	{
		TownWithAGoldMine(true);
		string icon = "TownMain/TownBuilder/TownField/Field(Clone)/Menu5/m_TraningIcon(Clone)";
		GameServerFixture.RunUntil(() => GameServerFixture.IsReady(icon));
		GameServerFixture.Tap(icon);
		// the training scene's back button leads back once the scene has started and its group has opened
		GameServerFixture.RunUntil(() => GameSystem.Inst.GlobalUI.GetBackButtonCallBack()?.Target is TrainingState_Main && Shown("GameSystem/m_GlobalUI/m_MainGroup/m_BackButton"));
		GameServerFixture.Tap("GameSystem/m_GlobalUI/m_MainGroup/m_BackButton");
		TownObjHandleChara chara = null;
		GameServerFixture.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Town" && (chara = Object.FindObjectOfType<TownObjHandleChara>()) != null);
		// its model shows, its hit area on
		GameServerFixture.RunUntil(() => chara.GetComponentInChildren<SphereCollider>() != null);
		TownBuilder builder = GameServerFixture.Find("TownMain/TownBuilder").GetComponent<TownBuilder>();
		UnityEngine.UI.Text words = null;
		// the end of a touch on it, until its balloon shows (a first touch collects what it holds)
		GameServerFixture.RunUntil(() => (words = chara.GetComponentInChildren<UnityEngine.UI.Text>()) != null || !chara.CalcTouchEvent(ITownObjectHandler.eTouchState.End, builder));
		Assert.StartsWith("Hello from ", words.text);
	}

	// The Info window of a buff building shows each of its buffs at the level's value (the Training Hall: attack +1% at Lv.1).
	[Fact]
	public void TheInfoOfABuffBuildingShowsItsBuffs()
	{
		TownWithAGoldMine();
		Star.UI.Town.TownObjInfo info = GameServerFixture.Find("TownUI").GetComponentInChildren<Star.UI.Town.TownObjInfo>(true);
		info.Apply(102, 1);
		Assert.Equal("+1%", info.transform.Find("m_BuffObj/m_Atk/m_Value").GetComponent<UnityEngine.UI.Text>().text);
	}

	// The main group's effects button opens the town's effects, a row each (the area's title buff) and no template beside them; closed, the main group is back, and opened again the rows are not doubled.
	[Fact]
	public void TheTownEffectsWindowListsTheTownsBuffsOnceEachTimeItOpens()
	{
		TownWithAGoldMine();
		const string BUTTON = "TownUI/m_MainGroup/m_TownBufButton", CLOSE = "TownUI/m_TownBufWindow/m_CloseButton", BUILD = "TownUI/m_MainGroup/m_BuildButton";
		// the Gold Mine's window, open from its build, closes at a touch on open ground (the screen's middle)
		GameServerFixture.RunUntil(() =>
		{
			if (!Shown(BUTTON))
			{
				GameServerFixture.Touch("");
			}
			return Shown(BUTTON);
		});
		foreach (int i in new[] { 0, 1 })
		{
			GameServerFixture.RunUntil(() => Shown(BUTTON));
			GameServerFixture.Tap(BUTTON);
			GameServerFixture.RunUntil(() => Shown(CLOSE));
			Assert.Equal(new[] { "By title", "Star Story up", "Sun耐性+1%" }, GameServerFixture.Find("TownUI/m_TownBufWindow").GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));
			GameServerFixture.Tap(CLOSE);
		}
		GameServerFixture.RunUntil(() => Shown(BUILD));
		GameServerFixture.Tap(BUILD);
		GameServerFixture.RunUntil(() => Shown("TownUI/m_BuildTopWindow/m_CancelButton"));
	}

	// The icon over the saved training building, tapped, leads to the training scene.
	[Fact]
	public void TheTappedTrainingIconLeadsToTheTrainingScene()
	{
		TownWithAGoldMine();
		string icon = "TownMain/TownBuilder/TownField/Field(Clone)/Menu5/m_TraningIcon(Clone)";
		GameServerFixture.RunUntil(() => GameServerFixture.IsReady(icon));
		// the template that the building's icon is cloned from is not on the screen
		Assert.False(GameServerFixture.Find("TownMain/TownBuilder").GetComponent<TownBuilder>().m_TraningIcon.activeInHierarchy);
		GameServerFixture.Tap(icon);
		GameServerFixture.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Training");
	}

	// A content area's tapped Swap, the other area chosen from its list and Yes put that area in its place, the first in the stock, at the cost its confirm shows (none); the next start reads both back.
	[Fact]
	public void AContentAreasSwapPutsTheChosenAreaInItsPlaceFreeAsShownKeptOverARestart()
	{
		TownWithAGoldMine();
		string data = EngineLoop.DataFolder, swap = "TownUI/m_SelectWindow/m_Swap/m_SwapButton", other = "TownUI/m_ContentAreaWindow/m_Scroll/m_Content/AreaItem(Clone)/m_CustomButton#2";
		int content = TownUtility.MakeBuildContentID(TownUtility.MakeBuildAreaID(1, 0));
		GameServerFixture.RunUntil(() => Shown(swap) || Touched(FIELD));
		Assert.Equal("Star Shrine(Lv.1)", GameServerFixture.Find("TownUI/m_SelectWindow/m_NameTextObj").GetComponent<UnityEngine.UI.Text>().text);
		GameServerFixture.Tap(swap);
		GameServerFixture.RunUntil(() => Shown(other));
		GameServerFixture.Tap(other);
		GameServerFixture.RunUntil(() => Shown("TownUI/m_ConfirmWindow/m_YesButton"));
		// its confirm shows no price, and the swap costs none
		Assert.Equal("Swap this area with the chosen one?", GameServerFixture.Find("TownUI/m_ConfirmWindow/m_MessageTextObj").GetComponent<UnityEngine.UI.Text>().text);
		long gold = GameSystem.Inst.UserDataMng.UserData.Gold;
		GameServerFixture.Tap("TownUI/m_ConfirmWindow/m_YesButton");
		// the build map takes the new area in once the town layout with it has been stored
		GameServerFixture.RunUntil(() => GameSystem.Inst.UserDataMng.UserTownData.GetBuildObjectDataAtBuildPointIndex(content) is { m_ObjID: 202 } area && FieldMapManager.GetBuildState(area.m_ManageID) != null);

		UserDataManager user = StartGame(data);
		Assert.Equal(202, user.UserTownData.GetBuildObjectDataAtBuildPointIndex(content).m_ObjID);
		Assert.Equal(-1, UserTownUtil.GetTownObjData(UserTownUtil.GetStoreTownObj(201)).BuildPoint);
		Assert.Equal(gold, user.UserData.Gold);
	}

	// A content area's level-up charges the price its confirm shows, and the touch after its wait finishes it: the window names the new level, also on the next start.
	[Fact]
	public void AContentAreasLevelUpIsChargedAsShownAndFinishedByTheTouchAfterItsWait()
	{
		TownWithAGoldMine();
		string data = EngineLoop.DataFolder, lvup = "TownUI/m_SelectWindow/m_LvUp/m_LevelUpButton", name = "TownUI/m_SelectWindow/m_NameTextObj";
		UserTownData.BuildObjectData area = GameSystem.Inst.UserDataMng.UserTownData.GetBuildObjectDataAtBuildPointIndex(TownUtility.MakeBuildContentID(TownUtility.MakeBuildAreaID(1, 0)));
		string Name() => GameServerFixture.Find(name).GetComponent<UnityEngine.UI.Text>().text;
		// the Gold Mine's window, open from its build, closes at the first touch
		GameServerFixture.RunUntil(() => Shown(lvup) && Name() == "Star Shrine(Lv.1)" || Touched(FIELD));
		long gold = GameSystem.Inst.UserDataMng.UserData.Gold, shown = TownUtility.GetTownObjectLevelUpConfirm(area.m_ObjID, 2, TownDefine.eTownLevelUpConditionCategory.Gold);
		GameServerFixture.Tap(lvup);
		GameServerFixture.RunUntil(() => Shown("TownUI/m_ConfirmWindow/m_YesButton"));
		Assert.Equal("Level this up for " + shown + " gold?", GameServerFixture.Find("TownUI/m_ConfirmWindow/m_MessageTextObj").GetComponent<UnityEngine.UI.Text>().text);
		GameServerFixture.Tap("TownUI/m_ConfirmWindow/m_YesButton");
		// its wait begun (the confirm closed), a touch when it is over finishes it
		GameServerFixture.RunUntil(() => !area.m_IsOpen);
		GameServerFixture.RunUntil(() => area.m_Lv == 2 || Touched(FIELD));
		GameServerFixture.RunUntil(() => Shown(name) && Name() == "Star Shrine(Lv.2)");
		Assert.Equal(gold - shown, GameSystem.Inst.UserDataMng.UserData.Gold);

		Assert.Equal(2, StartGame(data).UserTownData.GetBuildObjectDataAtBuildMngID(area.m_ManageID).m_Lv);
	}

	/// <summary>選択窓を開き, 倉庫へ送って確かめる (その間に出たゴールドは受け取る).</summary>
	private static void Store(string path, long id)
	{
		GameServerFixture.RunUntil(() => Shown(STORE) || Touched(path));
		GameServerFixture.Tap(STORE);
		GameServerFixture.RunUntil(() => Shown(YES));
		Assert.Equal("Store", GameServerFixture.Find("GameSystem/m_CommonMessageWindow/m_TitleText").GetComponent<UnityEngine.UI.Text>().text);
		GameServerFixture.Tap(YES);
		GameServerFixture.RunUntil(() => !Shown(path) && GameSystem.Inst.UserDataMng.UserTownData.GetBuildObjectDataAtBuildMngID(id) == null);
	}

	/// <summary>建築の窓の保管一覧を開き, その品のボタンを押す.</summary>
	private static void OpenStock(string button)
	{
		GameServerFixture.Call("TownUI", "OnClickBuildButtonCallBack");
		GameServerFixture.RunUntil(() => GameServerFixture.Find("TownUI").GetComponent<Star.UI.Town.TownUI>().GetComponentInChildren<Star.UI.Town.BuildTopWindow>(true).IsIdle());
		GameServerFixture.Call("TownUI/m_BuildTopWindow", "OnButtonCallBack 3");
		GameServerFixture.RunUntil(() => Shown(button));
		// the stock's row shows its placement and sell buttons, not the build one
		Assert.Equal(new[] { "m_PlacementButton", "m_SellButton" }, GameServerFixture.Find(STOCK.TrimEnd('/')).transform.parent.GetComponentsInChildren<Star.UI.CustomButton>().Select(b => b.name).OrderBy(n => n));
		GameServerFixture.Tap(button);
	}

	/// <summary>街の Tips を見終えた(街のチュートリアルが残す)人が街に入る.</summary>
	internal static void ToTownPastItsTips()
	{
		// the town's tips seen, as the town's tutorial leaves them
		foreach (eTutorialTipsListDB tip in new[] { eTutorialTipsListDB.Town_001, eTutorialTipsListDB.Town_002, eTutorialTipsListDB.Town_003, eTutorialTipsListDB.Town_004 })
		{
			bool opened = false, seen = false;
			GameSystem.Inst.TutorialMng.OpenTipsWindow(tip, () => seen = true, () => opened = true);
			GameServerFixture.RunUntil(() => opened);
			GameServerFixture.Tap(TIP);
			GameServerFixture.RunUntil(() => seen);
		}
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Town);
		GameServerFixture.RunUntil(() => GameServerFixture.IsReady("GameSystem/m_GlobalUI/m_MainGroup/m_BackButton") || GameServerFixture.IsReady("LoginBonusUI/m_SkipButton") && Tapped("LoginBonusUI/m_SkipButton"));
	}

	/// <summary>建築の窓から一覧の N 番目を選び, 確認のあと空きポイントに触れて建てる.</summary>
	private static void Build(int list, string item, string point, System.Func<bool> built)
	{
		GameServerFixture.Call("TownUI", "OnClickBuildButtonCallBack");
		GameServerFixture.RunUntil(() => GameServerFixture.Find("TownUI").GetComponent<Star.UI.Town.TownUI>().GetComponentInChildren<Star.UI.Town.BuildTopWindow>(true).IsIdle());
		GameServerFixture.Call("TownUI/m_BuildTopWindow", "OnButtonCallBack " + list);
		GameServerFixture.RunUntil(() => Shown(item));
		GameServerFixture.Tap(item);
		GameServerFixture.RunUntil(() => Shown("TownUI/m_ConfirmWindow/m_YesButton"));
		GameServerFixture.Tap("TownUI/m_ConfirmWindow/m_YesButton");
		GameServerFixture.RunUntil(() => built() || Touched(point));
	}

	// a touch on what is at the path, or the OK of the window that the gold collected meanwhile opened
	internal static bool Touched(string path)
	{
		if (Shown(OK))
		{
			GameServerFixture.Tap(OK);
		}
		else if (Shown(path) && System.Array.Exists(GameServerFixture.Find(path).GetComponentsInChildren<Collider>(), c => c.enabled))
		{
			GameServerFixture.Touch(path);
		}
		return false;
	}

	// on, and the window it is in opened: the town's windows are not the global input check's menus
	internal static bool Shown(string path)
	{
		GameObject go;
		try
		{
			go = GameServerFixture.Find(path);
		}
		catch (System.ArgumentException)
		{
			return false;
		}
		Star.UI.UIGroup window = go.GetComponentInParent<Star.UI.UIGroup>();
		return window == null || window.IsIdle();
	}

	private static bool Tapped(string path)
	{
		GameServerFixture.Tap(path);
		return false;
	}
}
