using System.Linq;
using Galvitia;
using Star;
using WWWTypes;
using Xunit;

public class RoomObjectTests
{
	// 部屋のショップで Wood Desk (RoomObjectListDB 区分0 ID1, 100 ゴールド) を1つ買う: 持ち物に残り, 代金が引かれる.
	[Fact]
	public void ABoughtRoomObjectIsStoredAndItsPriceTaken()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		string key = RoomObjectListUtil.CategoryIDToAccessKey(eRoomObjectCategory.Desk, 1).ToString();

		var buy = GameServerFixture.Send(cb => RoomObjectRequest.Buy(key, "1", 0, cb), p => RoomObjectResponse.Buy(p));

		Assert.Equal(ResultCode.SUCCESS, buy.GetResult());
		long mngID = long.Parse(buy.managedRoomObjectIds.Split(',')[0]);
		Assert.Equal(10000L - 100L, buy.player.gold);
		var all = GameServerFixture.Send(cb => RoomObjectRequest.GetAll(cb), p => RoomObjectResponse.GetAll(p));
		Assert.Contains(all.managedRoomObjects, o => o.managedRoomObjectId == mngID && o.roomObjectId == int.Parse(key));
	}
}
