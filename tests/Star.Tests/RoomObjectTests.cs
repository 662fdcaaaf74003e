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
}
