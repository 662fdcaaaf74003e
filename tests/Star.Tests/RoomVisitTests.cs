/*
 * Plays room visits and the room UI through the game server fixture. Helpers pass the room
 * tutorial tips, enter the room through the town and wait for its UI. Another helper makes two
 * players friends by switching between their saved folders with LogInAgain. The tests tap paths
 * and wait on lookups, using Shown for plain presence and TapWhenOn for buttons that must accept
 * input. Most tests share the room-entry helpers, so changing their waits affects all of them.
 */
using Star;
using UnityEngine;
using Xunit;

public class RoomVisitTests
{
	/// <summary>
	/// BACK is the global back button; ROW is a row of the room object list, which both the stock
	/// and the shop open.
	/// </summary>
	const string BACK = "GameSystem/m_GlobalUI/m_MainGroup/m_BackButton", ROW = "RoomShopListUI/m_ObjListGroup/m_Scroll/m_Content/ObjItem(Clone)";

	// 一覧の行は出ていれば押せる (一覧の画面は入力の可否を持たない)
	static bool Shown(string path)
	{
		// A path that Find rejects with ArgumentException counts as not shown, so a wait can start
		// before the object exists.
		try
		{
			return GameServerFixture.Find(path) != null;
		}
		catch (System.ArgumentException)
		{
			return false;
		}
	}

	// ボタンが押せるようになってから押す
	static void TapWhenOn(string path)
	{
		// Being shown isn't enough: the wait also needs the CustomButton's IsEnableInput and
		// Interactable before the tap.
		GameServerFixture.RunUntil(() => Shown(path) && GameServerFixture.Find(path).GetComponent<Star.UI.CustomButton>() is var b && b.IsEnableInput && b.Interactable, path);
		GameServerFixture.Tap(path);
	}

	// 部屋のチュートリアル (Tips Room_001..003) を終えた人が自分の部屋に入る
	static RoomMain EnterRoomPastItsTutorial()
	{
		PassTheRoomTutorial();
		return EnterRoom();
	}

	/// <summary>
	/// Goes through the town and switches to the Room scene. It returns the RoomMain only once that
	/// object has its UI, is in its idle step, the back button is ready and the main window is
	/// open.
	/// </summary>
	static RoomMain EnterRoom()
	{
		TownBuildTests.EnterTown();
		GameSystem.Inst.SceneLoader.TransitSceneAsync(SceneDefine.eSceneID.Room);
		GameServerFixture.RunUntil(() => Object.FindObjectOfType<RoomMain>() is RoomMain m && m.RoomUI != null && m.IsIdleStep() && GameServerFixture.IsReady(BACK)
			&& Object.FindObjectOfType<Star.UI.Room.RoomMainWindow>().IsOpen());
		return Object.FindObjectOfType<RoomMain>();
	}

	static void PassTheRoomTutorial()
	{
		// Each tip is closed only after the tips UI is idle, and the next one opens only after the
		// tutorial manager records the last as occurred.
		foreach (eTutorialTipsListDB tip in new[] { eTutorialTipsListDB.Room_001, eTutorialTipsListDB.Room_002, eTutorialTipsListDB.Room_003 })
		{
			GameSystem.Inst.TutorialMng.OpenTipsWindow(tip);
			GameServerFixture.RunUntil(() => GameSystem.Inst.TutorialTipsUI.IsIdle());
			GameServerFixture.Tap("GameSystem/m_TutorialTipsUI/m_CloseButton");
			GameServerFixture.RunUntil(() => GameSystem.Inst.TutorialMng.IsOccurredTips(tip));
		}
	}

	const string NAME = "RoomUI/m_FriendInfo/m_NameText", FRIEND = "MenuFriendUI/m_ListView/m_Content/FriendItem(Clone)";

	static bool InAlicesRoom() => GameServerFixture.IsReady(NAME) && GameServerFixture.Find(NAME).GetComponent<UnityEngine.UI.Text>().text == "Alice" && GameServerFixture.IsReady("RoomUI/m_MainWindow/m_ReturnButton");

	// Bob が Alice にフレンドを申し込み, Alice が受ける (二人とも先に自分の部屋に入るか, 入らずに街から). Bob でログインしてメニューのフレンド一覧を開く
	static void BobBefriendsAliceAndOpensHisFriendList(bool aliceEntersHerRoom)
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		// Each save folder is read right after its sign-up, so LogInAgain can switch back to that
		// player later.
		string aliceSave = EngineLoop.DataFolder;
		string aliceCode = GameSystem.Inst.UserDataMng.UserData.MyCode;
		if (aliceEntersHerRoom)
		{
			EnterRoomPastItsTutorial();
		}
		GameServerFixture.SignUpAndLogIn("Bob");
		string bobSave = EngineLoop.DataFolder;
		bool done = false;
		// The proposal starts inside the search callback because it reads SearchedFriendData; done
		// is set only when the proposal answers.
		GameSystem.Inst.FriendMng.Request_Search(aliceCode, e => GameSystem.Inst.FriendMng.Request_Propose(GameSystem.Inst.FriendMng.SearchedFriendData.m_ID, e2 => done = true));
		GameServerFixture.RunUntil(() => done);
		GameServerFixture.LogInAgain(aliceSave);
		done = false;
		// The accept uses the m_MngFriendID of the first entry in the friend's list, not the user
		// ID that the proposal took.
		GameSystem.Inst.FriendMng.Request_GetAll(FriendDefine.eGetAllType.Friend, e => GameSystem.Inst.FriendMng.Request_Accept(GameSystem.Inst.FriendMng.GetFriendDataAt(0).m_MngFriendID, e2 => done = true));
		GameServerFixture.RunUntil(() => done);
		GameServerFixture.LogInAgain(bobSave);
		// The same flag governs the visitor, so with false neither player ever enters a room
		// before the visit.
		if (aliceEntersHerRoom)
		{
			EnterRoomPastItsTutorial();
		}
		else
		{
			TownBuildTests.EnterTown();
		}
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Menu);
		GameServerFixture.RunUntilShown("MenuTopUI");
		GameServerFixture.Call("MenuTopUI", "OnClickButtonCallBack 2");
		GameServerFixture.RunUntilShown(FRIEND);
	}

	// フレンドの部屋: メニューのフレンド一覧と部屋のフレンド一覧の部屋ボタンで入ると彼女の名前と戻るボタンが出て, 編集のボタンはない. 戻るボタンで自分の部屋に戻る
	[Fact]
	public void AFriendsRoomOpensFromTheMenusAndTheRoomsFriendListAndItsReturnButtonBringsBackTheOwnRoom()
	{
		BobBefriendsAliceAndOpensHisFriendList(true);
		const string ROOM_ROW = "RoomUI/m_FriendListWindow/m_Scroll/m_Content/FriendItem(Clone)";
		// The second path opens the room's own friend list, waits for a row whose user name is the
		// friend's, and calls that row's button handler. Each pass ends back home, so both paths
		// start from the same state.
		foreach (System.Action enter in new System.Action[] { () => GameServerFixture.Call(FRIEND, "OnCallbackButton 0"),
			() => { TapWhenOn("RoomUI/m_MainWindow/m_FriendListButton"); GameServerFixture.RunUntil(() => Shown(ROOM_ROW + "/m_UserName") && GameServerFixture.Find(ROOM_ROW + "/m_UserName").GetComponent<UnityEngine.UI.Text>().text == "Alice"); GameServerFixture.Call(ROOM_ROW, "OnCallbackButton 0"); } })
		{
			enter();
			GameServerFixture.RunUntil(InAlicesRoom);
			Assert.False(Shown("RoomUI/m_MainWindow/m_SlideMenu/m_ShopButton") || Shown("RoomUI/m_MainWindow/m_SlideMenu/m_SlideButton"));
			TapWhenOn("RoomUI/m_MainWindow/m_ReturnButton");
			GameServerFixture.RunUntil(() => GameServerFixture.IsReady("RoomUI/m_MainWindow/m_SlideMenu/m_SlideButton") && !Shown(NAME));
		}
	}

	// 一度も部屋に入っていない人の部屋は, 初めて入ったときに作られる部屋 (床, 壁, ベッド) で開き, 彼女の名前が出て, 戻るボタンで自分の部屋に戻る
	[Fact]
	public void AFriendsRoomThatSheNeverEnteredOpensAsHerFirstRoom()
	{
		BobBefriendsAliceAndOpensHisFriendList(false);
		GameServerFixture.Call(FRIEND, "OnCallbackButton 0");
		GameServerFixture.RunUntil(() => InAlicesRoom() && GameServerFixture.IsReady("RoomMain/RoomBuilder/FloorSleep/Bedding_1"));
		TapWhenOn("RoomUI/m_MainWindow/m_ReturnButton");
		GameServerFixture.RunUntil(() => GameServerFixture.IsReady("RoomUI/m_MainWindow/m_SlideMenu/m_SlideButton") && !Shown(NAME));
	}

	// 部屋の建物の Lv.2 へのレベルアップが待ちのあとのタッチで終わると二つ目の部屋ができ, 次のログインから予定の画面の部屋ボタンが押せ, 押すと二つ目の部屋の枠に変わる
	[Fact]
	public void TheRoomBuildingsLevelUpMakesASecondRoomAndTheScheduleWindowsSecondRoomButtonIsOnFromTheNextLogIn()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		string save = EngineLoop.DataFolder;
		TownBuildTests.ToTownPastItsTips();
		EnterRoomPastItsTutorial();
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Town);
		const string ROOM = "TownMain/TownBuilder/TownField/Field(Clone)/Room", LVUP = "TownUI/m_SelectWindow/m_LvUp/m_LevelUpButton";
		// By short-circuit evaluation, Touched(ROOM) runs on every poll until the level-up button
		// is shown.
		GameServerFixture.RunUntil(() => TownBuildTests.Shown(LVUP) || TownBuildTests.Touched(ROOM));
		GameServerFixture.Tap(LVUP);
		GameServerFixture.RunUntil(() => TownBuildTests.Shown("TownUI/m_ConfirmWindow/m_YesButton"));
		GameServerFixture.Tap("TownUI/m_ConfirmWindow/m_YesButton");
		UserTownData.BuildObjectData room = UserTownUtil.GetTownBuildData(TownDefine.ROOM_ACCESS_MNG_ID);
		// && binds tighter than ||. So the wait ends when level 2, no room under manage ID -1 and
		// a sub room all hold, or when Touched returns true.
		GameServerFixture.RunUntil(() => room.m_Lv == 2 && UserRoomUtil.GetManageIDToUserRoomData(-1) == null && UserRoomUtil.IsHaveSubRoom(GameSystem.Inst.UserDataMng.UserData.ID) || TownBuildTests.Touched(ROOM));
		// Logging in again rereads the player, so the sub room seen here comes from stored data.
		GameServerFixture.LogInAgain(save);
		Assert.True(UserRoomUtil.IsHaveSubRoom(GameSystem.Inst.UserDataMng.UserData.ID));
		// GetComponentInChildren with true includes inactive objects, so the window is found
		// before it opens; it is kept to read m_RoomIdx after the tap.
		Star.UI.Schedule.ScheduleWindow window = EnterRoom().RoomUI.GetComponentInChildren<Star.UI.Schedule.ScheduleWindow>(true);
		TapWhenOn("RoomUI/m_MainWindow/m_SlideMenu/m_SlideButton");
		TapWhenOn("RoomUI/m_MainWindow/m_SlideMenu/m_ScheduleButton");
		GameServerFixture.RunUntil(() => window.IsIdle());
		const string SUB = "RoomUI/m_ScheduleWindow/m_SubRoomButton";
		Assert.True(GameServerFixture.Find(SUB).GetComponent<Star.UI.CustomButton>().Interactable);
		Assert.Equal("Second Room", GameServerFixture.Find(SUB + "/Text").GetComponent<UnityEngine.UI.Text>().text);
		GameServerFixture.Tap(SUB);
		Assert.Equal(1, window.m_RoomIdx);
		Assert.Equal("Main Room", GameServerFixture.Find(SUB + "/Text").GetComponent<UnityEngine.UI.Text>().text);
	}

	// 戻るボタンは仕舞った物を出して置く途中なら, それを下げてその一覧に戻る (数はそのまま). 一覧は仕舞った物には置くボタンだけ, ショップには買うボタンだけ
	[Fact]
	public void BackWhilePlacingFromTheStockTakesTheObjectAwayAndReopensItsList()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		long id = 0;
		// The desk is bought before entering the room so that it is in stock. The callback value
		// turns non-zero once the purchase answers, and the wait relies on that.
		new Star.UI.Room.RoomObjShopList().ExecuteBuy(eRoomObjectCategory.Desk, 2, 1, m => id = m);
		GameServerFixture.RunUntil(() => id != 0);
		RoomMain room = EnterRoomPastItsTutorial();

		TapWhenOn("RoomUI/m_MainWindow/m_SlideMenu/m_SlideButton");
		TapWhenOn("RoomUI/m_MainWindow/m_SlideMenu/m_HaveButton");
		GameServerFixture.RunUntil(() => Shown(ROW + "/m_HaveObj/m_PlacementButton"));
		Assert.False(Shown(ROW + "/m_ShopObj/m_BuyButton"));
		TapWhenOn(ROW + "/m_HaveObj/m_PlacementButton");
		Star.UI.Room.RoomObjListWindow list = room.ShopUI.GetComponentInChildren<Star.UI.Room.RoomObjListWindow>(true);
		// Placing has started when the desk exists on the main floor and IsOpenOrIn is false for
		// the list window.
		GameServerFixture.RunUntil(() => GameServerFixture.IsReady("RoomMain/RoomBuilder/FloorMain/Desk_2") && !list.IsOpenOrIn());
		TapWhenOn(BACK);
		GameServerFixture.RunUntil(() => Shown(ROW + "/m_HaveObj/m_PlacementButton"));
		Assert.False(GameServerFixture.IsReady("RoomMain/RoomBuilder/FloorMain/Desk_2"));
		Assert.Equal(1, UserRoomUtil.GetUserRoomObjData(eRoomObjectCategory.Desk, 2).RemainNum);
		TapWhenOn(BACK);
		GameServerFixture.RunUntil(() => room.IsIdleStep());
		TapWhenOn("RoomUI/m_MainWindow/m_SlideMenu/m_ShopButton");
		GameServerFixture.RunUntil(() => Shown(ROW + "/m_ShopObj/m_BuyButton"));
		Assert.False(Shown(ROW + "/m_HaveObj/m_PlacementButton"));
	}

	// 店のボタンはスライドボタンでスライドメニューを開くまで出ない. 隠すボタンは部屋のUIのボタン (スライドメニュー, フレンド一覧, 部屋の切り替えも) と共通のボタンを隠し, 画面へのタッチで戻す
	[Fact]
	public void TheHideButtonHidesTheRoomsUIUntilATouch()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		RoomMain room = EnterRoomPastItsTutorial();

		// BACK is in the list because the hide button also hides the common back button;
		// restoration is later checked with IsReady over the same list.
		string[] buttons = { BACK, "RoomUI/m_MainWindow/m_HideButton", "RoomUI/m_MainWindow/m_SlideMenu/m_SlideButton", "RoomUI/m_MainWindow/m_SlideMenu/m_ShopButton", "RoomUI/m_MainWindow/m_FriendListButton", "RoomUI/m_MainWindow/m_RoomChangeButton" };
		Assert.False(Shown("RoomUI/m_MainWindow/m_SlideMenu/m_ShopButton"));
		TapWhenOn("RoomUI/m_MainWindow/m_SlideMenu/m_SlideButton");
		TapWhenOn("RoomUI/m_MainWindow/m_HideButton");
		GameServerFixture.RunUntil(() => room.RoomUI.IsUIHide() && !System.Array.Exists(buttons, Shown));
		GameServerFixture.RunUntil(() => { GameServerFixture.TouchScreen(); return !room.RoomUI.IsUIHide(); });
		GameServerFixture.RunUntil(() => System.Array.TrueForAll(buttons, GameServerFixture.IsReady));
	}
}
