using System.Linq;
using Galvitia;
using Star;
using WWWTypes;
using Xunit;

public class RoomObjectTests
{
	// 部屋のショップで Wood Desk (RoomObjectListDB 区分0 ID1, 100 ゴールド) を買う: 持ち物に残り, 部屋のチュートリアルの間
	// (Tips Room_001..003 のどれかが未記録) はクライアントの表示どおり 0 ゴールド, 終われば代金が引かれる.
	[Fact]
	public void ABoughtRoomObjectIsStoredAndItsPriceTakenAfterTheRoomTutorial()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		string key = RoomObjectListUtil.CategoryIDToAccessKey(eRoomObjectCategory.Desk, 1).ToString();

		var free = GameServerFixture.Send(cb => RoomObjectRequest.Buy(key, "1", 0, cb), p => RoomObjectResponse.Buy(p));
		Assert.Equal(10000L, free.player.gold);
		foreach (eTutorialTipsListDB tip in new[] { eTutorialTipsListDB.Room_001, eTutorialTipsListDB.Room_002, eTutorialTipsListDB.Room_003 })
		{
			GameSystem.Inst.TutorialMng.OpenTipsWindow(tip);
			GameServerFixture.RunUntil(() => GameSystem.Inst.TutorialTipsUI.IsIdle());
			GameServerFixture.Tap("GameSystem/m_TutorialTipsUI/m_CloseButton");
			GameServerFixture.RunUntil(() => GameSystem.Inst.TutorialMng.IsOccurredTips(tip));
		}
		var buy = GameServerFixture.Send(cb => RoomObjectRequest.Buy(key, "1", 0, cb), p => RoomObjectResponse.Buy(p));

		Assert.Equal(ResultCode.SUCCESS, buy.GetResult());
		long mngID = long.Parse(buy.managedRoomObjectIds.Split(',')[0]);
		Assert.Equal(10000L - 100L, buy.player.gold);
		var all = GameServerFixture.Send(cb => RoomObjectRequest.GetAll(cb), p => RoomObjectResponse.GetAll(p));
		Assert.Contains(all.managedRoomObjects, o => o.managedRoomObjectId == mngID && o.roomObjectId == int.Parse(key));
	}
}
