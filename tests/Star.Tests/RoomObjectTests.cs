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

	// 一日の予定: 空き時間は部屋 (名前 Room, 種類 Room)、16-18 時は街の散歩 (Walk, Town)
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

		Assert.Equal(new[] { "Room Room 0", "Walk Town 16", "Room Room 18", "Room End 24" },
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

	// 部屋を出る (RoomMain の後始末が RoomBuilder.Destroy を呼ぶ) と部屋のキャラも消え, 放された床や動きのデータで動き続けない
	[Fact]
	public void LeavingTheRoomTakesItsCharactersAway()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		// the tutorial draw kept makes the field party, whose members live in the room
		GameSystem gs = GameSystem.Inst;
		gs.TutorialMng.SetTutoarialSeq(eTutorialSeq.ADVGachaPrevPlayed_NextIsGachaPlay);
		bool done = false;
		gs.Gacha.Request_GachaGetAll((w, r) => gs.Gacha.Request_GachaPlay(1, GachaDefine.ePlayType.Gem10, (r2, m) => gs.TutorialMng.Request_TutorialPartySet(() => done = true)));
		GameServerFixture.RunUntil(() => done);
		GameServerFixture.LogInAgain(EngineLoop.DataFolder);
		// the town first, then the room
		TownBuildTests.EnterTown();
		GameSystem.Inst.SceneLoader.TransitSceneAsync(SceneDefine.eSceneID.Room);
		GameServerFixture.RunUntil(() => Object.FindObjectsOfType<RoomObjectCtrlChara>().Length == UserDataUtil.FieldChara.GetRoomInCharaNum());

		GameServerFixture.Call("RoomMain/RoomBuilder", "Destroy");

		Assert.Empty(Object.FindObjectsOfType<RoomObjectCtrlChara>());
	}
}
