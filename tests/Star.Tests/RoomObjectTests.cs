using System.Linq;
using Galvitia;
using UnityEngine;
using Star;
using Xunit;

public class RoomObjectTests
{
	// 部屋のショップで Wood Desk (RoomObjectListDB 区分0 ID1, 100 ゴールド) を買う: 持ち物に残り, 部屋のチュートリアルの間
	// (Tips Room_001..003 のどれかが未記録) はクライアントの表示どおり 0 ゴールド, 終われば代金が引かれる.
	[Fact]
	public void ABoughtRoomObjectIsStoredAndItsPriceTakenAfterTheRoomTutorial()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		string save = EngineLoop.DataFolder;
		UserData user = GameSystem.Inst.UserDataMng.UserData;
		// the room's shop list, as RoomMain buys through it
		var shop = new Star.UI.Room.RoomObjShopList();
		long Buy()
		{
			long id = 0;
			shop.ExecuteBuy(eRoomObjectCategory.Desk, 1, 1, m => id = m);
			GameServerFixture.RunUntil(() => id != 0);
			return id;
		}

		Assert.True(Buy() > 0);
		Assert.Equal(10000L, user.Gold);
		foreach (eTutorialTipsListDB tip in new[] { eTutorialTipsListDB.Room_001, eTutorialTipsListDB.Room_002, eTutorialTipsListDB.Room_003 })
		{
			GameSystem.Inst.TutorialMng.OpenTipsWindow(tip);
			GameServerFixture.RunUntil(() => GameSystem.Inst.TutorialTipsUI.IsIdle());
			GameServerFixture.Tap("GameSystem/m_TutorialTipsUI/m_CloseButton");
			GameServerFixture.RunUntil(() => GameSystem.Inst.TutorialMng.IsOccurredTips(tip));
		}
		long mngID = Buy();

		Assert.True(mngID > 0);
		Assert.Equal(10000L - 100L, user.Gold);
		GameServerFixture.LogInAgain(save);
		Assert.Contains(UserRoomUtil.GetUserRoomObjData(eRoomObjectCategory.Desk, 1).m_MngIDList, o => o.m_ManageID == mngID);
	}

	// 売った物はマスターデータの売却価格 (RoomObjectListDB m_SellAmount, Round Table は 30) を払う
	[Fact]
	public void ASoldRoomObjectPaysItsOwnSalePrice()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		UserData user = GameSystem.Inst.UserDataMng.UserData;
		var shop = new Star.UI.Room.RoomObjShopList();
		long id = 0;
		shop.ExecuteBuy(eRoomObjectCategory.Desk, 2, 1, m => id = m);
		GameServerFixture.RunUntil(() => id != 0);
		long gold = user.Gold;
		bool sold = false;
		shop.ExecuteSale(eRoomObjectCategory.Desk, 2, 1, () => sold = true);
		GameServerFixture.RunUntil(() => sold);

		Assert.Equal(gold + RoomObjectListUtil.GetObjectParam(eRoomObjectCategory.Desk, 2).m_SellAmount, user.Gold);
		Assert.Equal(30, RoomObjectListUtil.GetObjectParam(eRoomObjectCategory.Desk, 2).m_SellAmount);
	}

	// 一日の予定: 0-7 時は眠り (名前 Sleep, 種類 Sleep)、空き時間は部屋 (Room, Room)、16-18 時は街の散歩 (Walk, Town)
	[Fact]
	public void ADaysScheduleIsRoomTimeAndAWalkInTheTownByName()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		// the town's builder sets up the resource manager that loads the schedule's tables
		ObjectResourceManager.SetUpManager(new GameObject("TownBuilder"));
		ScheduleDataBase.DatabaseSetUp();
		ScheduleNameUtil.DatabaseSetUp();
		GameServerFixture.RunUntil(() => ScheduleDataBase.IsSetUp() && ScheduleNameUtil.IsSetUp());
		var pack = new UserScheduleData.ListPack();
		ScheduleDataBase.GetScheduleSetUpDB().CreateList(GameSystem.Inst.UserDataMng.UserCharaDatas[0].MngID, ScheduleTimeUtil.GetSystemTimeSec(), ref pack, false);

		Assert.Equal(new[] { "Sleep Sleep 0", "Room Room 7", "Walk Town 16", "Room Room 18", "Room End 24" },
			pack.m_Table.Select(t => ScheduleNameUtil.GetScheduleNameTag(t.m_TagNameID).m_DisplayName + " " + t.m_Type + " " + t.m_WakeTime / 3600));
	}

	// 置いた物 (RoomBuilder.LinkPlaceObjectToManageID が使用中にする) は次の購入の応答の後も使用中のまま
	[Fact]
	public void APlacedRoomObjectStaysInUseAfterAnotherBuy()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		var shop = new Star.UI.Room.RoomObjShopList();
		long id = 0;
		shop.ExecuteBuy(eRoomObjectCategory.Desk, 1, 1, m => id = m);
		GameServerFixture.RunUntil(() => id != 0);
		UserRoomUtil.GetManageIDToUserRoomObjData(id).LockLinkMngID(id);
		long second = 0;
		shop.ExecuteBuy(eRoomObjectCategory.Desk, 1, 1, m => second = m);
		GameServerFixture.RunUntil(() => second != 0);

		Assert.Equal(1, UserRoomUtil.GetUserRoomObjData(eRoomObjectCategory.Desk, 1).RemainNum);
	}

	// the tutorial draw kept makes the field party, whose members live in the room
	private static void SignUpWithParty()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		GameSystem gs = GameSystem.Inst;
		gs.TutorialMng.SetTutoarialSeq(eTutorialSeq.ADVGachaPrevPlayed_NextIsGachaPlay);
		bool done = false;
		gs.Gacha.Request_GachaGetAll((w, r) => gs.Gacha.Request_GachaPlay(1, GachaDefine.ePlayType.Gem10, (r2, m) => gs.TutorialMng.Request_TutorialPartySet(() => done = true)));
		GameServerFixture.RunUntil(() => done);
	}

	// 部屋を出る (RoomMain の後始末が RoomBuilder.Destroy を呼ぶ) と部屋のキャラも消え, 放された床や動きのデータで動き続けない
	[Fact]
	public void LeavingTheRoomTakesItsCharactersAway()
	{
		SignUpWithParty();
		// the town first, then the room
		TownBuildTests.EnterTown();
		GameSystem.Inst.SceneLoader.TransitSceneAsync(SceneDefine.eSceneID.Room);
		GameServerFixture.RunUntil(() => Object.FindObjectsOfType<RoomObjectCtrlChara>().Length == UserDataUtil.FieldChara.GetRoomInCharaNum());

		GameServerFixture.Call("RoomMain/RoomBuilder", "Destroy");

		Assert.Empty(Object.FindObjectsOfType<RoomObjectCtrlChara>());
	}

	// the game's clock to the hour, as the town debug window's TimeUp puts it on
	static void ClockTo(int hour)
	{
		ScheduleTimeUtil.SetDebugMode(true);
		GameServerFixture.RunUntil(() => ScheduleTimeUtil.m_MainDebug);
		ScheduleTimeUtil.SetDebugAddTime(0, (24 + hour - ScheduleTimeUtil.GetManageUnixTime().Hour) % 24, 0);
	}

	// 0-7 時はパーティが部屋のベッドで眠る: 眠るうちに部屋を出ても, ベッドが起こすキャラはまだ消えていない
	[Fact]
	public void LeavingTheRoomWhileItsPartySleepsTakesItsCharactersAway()
	{
		SignUpWithParty();
		TownBuildTests.EnterTown();
		ClockTo(2);
		GameSystem.Inst.SceneLoader.TransitSceneAsync(SceneDefine.eSceneID.Room);
		GameServerFixture.RunUntil(() => Object.FindObjectsOfType<RoomObjectCtrlChara>().Any(c => c.GetActMode() == RoomCharaActMode.eMode.Sleep));

		GameServerFixture.Call("RoomMain/RoomBuilder", "Destroy");

		Assert.Empty(Object.FindObjectsOfType<RoomObjectCtrlChara>());
	}

	// 部屋で時計が 16 時 (街へ散歩) を過ぎると場のパーティの各キャラが「いってきます」を, 18 時に帰って「ただいま」を一度ずつ言い, 0 時には「おやすみ」だけを言う.
	// README の道筋: 町の部屋の建物に触れ, デバッグ窓の時計を 13 時台へ進めて 600 倍にし, 部屋に入る
	[Fact]
	public void EachOfThePartyGreetsOnceOnGoingToTownAndOnComingHome()
	{
		SignUpWithParty();
		var greets = new System.Collections.Generic.List<string>();
		Application.LogCallback log = (text, trace, type) => { if (text.StartsWith("RequestGreet")) greets.Add(text); };
		Application.logMessageReceived += log;
		try
		{
			TownBuildTests.ToTownPastItsTips();
			long[] party = UserDataUtil.FieldChara.GetRoomInCharaManageID().Where(id => id != -1).ToArray();
			const string ROOMIN = "TownUI/m_SelectWindow/m_Room/m_RoomInButton", TIMEUP = "TownDebugCmdWindow(Clone)/BG/TimeUp";
			GameServerFixture.RunUntil(() => TownBuildTests.Shown(ROOMIN) || TownBuildTests.Touched("TownMain/TownBuilder/TownField/Field(Clone)/Room"));
			GameServerFixture.Call("TownMain/DebugCmd", "OpenCheck");
			GameServerFixture.RunUntilShown(TIMEUP);
			// the first TimeUp turns the clock on, each further one puts it an hour on: to 13 o'clock (the next day's from 14 o'clock on),
			// from where 16:00 comes once the room is in
			GameServerFixture.Tap(TIMEUP);
			GameServerFixture.RunUntil(() => ScheduleTimeUtil.m_MainDebug);
			for (int n = (37 - ScheduleTimeUtil.GetManageUnixTime().Hour) % 24; n > 0; n--)
			{
				GameServerFixture.Tap(TIMEUP);
			}
			GameServerFixture.Call("TownDebugCmdWindow(Clone)", "OnTimeValueChanged 2");
			GameServerFixture.Tap("TownDebugCmdWindow(Clone)/BG/Close");
			GameServerFixture.Tap(ROOMIN);
			// frames at no more than 30 a second of wall-clock time, as on a device: a server reply, which sets the clock to the
			// server's time, then never takes it back (600 times as far) over an hour already passed
			GameServerFixture.RunUntil(() => { System.Threading.Thread.Sleep(34); return party.All(id => greets.Contains("RequestGreet" + id + " Category=GoHome")); });
			Assert.Equal(party.Select(id => "RequestGreet" + id + " Category=GoTown").Concat(party.Select(id => "RequestGreet" + id + " Category=GoHome")), greets.Where(g => g.Contains("Category=Go")));
			// from 23:00 to 02:00 each only goes to bed ("おやすみ"), also when a reply stamped a moment before the clock that runs on
			// (as a device's may be) sets it back over midnight, 600 times as far
			GameServerFixture.RunUntil(() => { System.Threading.Thread.Sleep(34); return ScheduleTimeUtil.GetManageUnixTime().Hour == 23; });
			greets.Clear();
			GameServerFixture.RunUntil(() => { System.Threading.Thread.Sleep(34); return ScheduleTimeUtil.GetManageUnixTime().Hour == 0; });
			GameSystem.Inst.ServerTime = GameSystem.Inst.ServerTime.AddSeconds(-0.1);
			GameServerFixture.RunUntil(() => { System.Threading.Thread.Sleep(34); return ScheduleTimeUtil.GetManageUnixTime().Hour == 2; });
			Assert.Equal(party.Select(id => "RequestGreet" + id + " Category=Sleep"), greets.Where(g => party.Any(id => g.StartsWith("RequestGreet" + id + " "))));
		}
		finally
		{
			Application.logMessageReceived -= log;
		}
	}

	// My Room の Lv.2 へのレベルアップ (2つめの部屋を作る) を始めても, 場のパーティの各キャラの街の散歩 (16 時) は残る:
	// 散歩の行き先は強化ポイント (Area1Buf..) に建つ建物, README の道筋では街のチュートリアルの Gold Mine. 時計は 16 時より前の 13 時に.
	[Fact]
	public void ThePartyKeepsItsWalkThroughMyRoomsLevelUp()
	{
		SignUpWithParty();
		TownBuildTests.ToTownPastItsTips();
		// the walk is still to come
		ClockTo(13);
		UserTownData town = GameSystem.Inst.UserDataMng.UserTownData;
		int point = TownUtility.MakeBuildPointID(1, 1);
		FieldMapManager.AddTownBuildObject(point, 101, -1);
		GameServerFixture.RunUntil(() => town.GetBuildObjectDataAtBuildPointIndex(point) is { } mine && FieldMapManager.GetBuildState(mine.m_ManageID) != null);
		bool open = false;
		FieldMapManager.ActiveBuildObject(town.GetBuildObjectDataAtBuildPointIndex(point).m_ManageID, false, ok => open = true);
		GameServerFixture.RunUntil(() => open);
		long gold = GameSystem.Inst.UserDataMng.UserData.Gold;
		UserTownData.BuildObjectData room = UserTownUtil.GetTownBuildData(TownDefine.ROOM_ACCESS_MNG_ID);
		FieldMapManager.ChangeTownBuildLevelWait(room.m_BuildPointIndex, room.m_ManageID, false);
		GameServerFixture.RunUntil(() => GameSystem.Inst.UserDataMng.UserData.Gold != gold && !FldComPartyScript.IsExistWaitCmd(FldComPartyScript.eCmd.ChangeSchedule));

		Assert.All(UserDataUtil.FieldChara.GetRoomInCharaManageID().Where(id => id != -1), id => Assert.Contains(FieldMapManager.GetCharaManageIDToScheduleUIData(id).m_Table, t => t.m_Type == eScheduleTypeUIType.Town));
	}

	// 部屋のチュートリアルで机を買って置いた同じ訪問で片づける: 片づけ確認 (購入結果と同じウインドウ) の Yes が押せ, 机が片づく
	[Fact]
	public void APutAwayAfterABuyInTheSameVisitTakesItsYes()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		TownBuildTests.EnterTown();
		GameSystem.Inst.SceneLoader.TransitSceneAsync(SceneDefine.eSceneID.Room);
		const string tip = "GameSystem/m_TutorialTipsUI/m_CloseButton", buy = "RoomUI/m_SelectWindow/m_BuyGroup/m_BuyButton";
		const string footer = "RoomUI/m_ObjConfirmWindow/m_CustomWindowPrefab(Clone)/m_FooterButtonParent/m_FooterButtonPrefab(Clone)/m_ButtonPrefab(Clone)";
		void TapWhenOn(params string[] paths)
		{
			foreach (string path in paths)
			{
				GameServerFixture.RunUntil(() => GameServerFixture.IsReady(path) && GameServerFixture.Find(path).GetComponent<Star.UI.CustomButton>() is var b && b.IsEnableInput && b.Interactable, path);
				GameServerFixture.Tap(path);
			}
		}

		const string row = "RoomShopListUI/m_ObjListGroup/m_Scroll/m_Content/ObjItem(Clone)/m_ShopObj/m_BuyButton", message = "GameSystem/m_TutorialMessage/m_MessageWindow/ROOM_OPENSHOP", arrow = "GameSystem/m_TutorialMessage/m_Arrow";
		TapWhenOn(tip);
		// the tutorial's message says where to go, and in the shop its arrow points at the first row's buy
		GameServerFixture.RunUntilShown(message);
		Assert.Equal("Open the slide menu, then the shop.", GameServerFixture.Find(message).GetComponent<UnityEngine.UI.Text>().text.Replace('\u00a0', ' '));
		TapWhenOn("RoomUI/m_MainWindow/m_SlideMenu/m_SlideButton", "RoomUI/m_MainWindow/m_SlideMenu/m_ShopButton");
		GameServerFixture.RunUntil(() => GameServerFixture.IsReady(row) && GameServerFixture.IsReady(arrow) && GameServerFixture.Find(arrow).transform.position == GameServerFixture.Find(row).transform.position);
		TapWhenOn(row, "RoomShopListUI/m_ConfirmGroup/m_PlacementButton");
		GameServerFixture.RunUntilShown(buy);
		GameServerFixture.Touch("RoomMain/RoomBuilder/FloorMain/HitTileGroup/F_1_0");
		TapWhenOn(buy, "RoomUI/m_ObjBuyWindow/m_YesButton", footer, tip, tip);
		GameServerFixture.RunUntil(() => !GameServerFixture.IsReady(tip));
		// a finger held on the desk for a second selects it
		Vector3 p = Camera.main.WorldToScreenPoint(GameServerFixture.Find("RoomMain/RoomBuilder/FloorMain/Desk_1/Desk_1(Clone)").GetComponentInChildren<Collider>().bounds.center);
		foreach (TouchPhase phase in new[] { TouchPhase.Began }.Concat(Enumerable.Repeat(TouchPhase.Stationary, 40)).Append(TouchPhase.Ended))
		{
			Input.SetTouches(new Touch { fingerId = 0, position = p, phase = phase });
			EngineLoop.Step();
		}
		Input.SetTouches();
		TapWhenOn("RoomUI/m_SelectWindow/m_InfoGroup/m_PutAwayButton", footer + "#2");

		GameServerFixture.RunUntil(() => UserRoomUtil.GetUserRoomObjData(eRoomObjectCategory.Desk, 1).RemainNum == 1);
	}
}
