using System;
using Galvitia;
using UnityEngine;
using Xunit;

public class MenuPresentTests
{
	[Fact]
	public void SignupPresentsAreReceivedOneThenAll()
	{
		GameServerFixture.SignUpAndLogIn("Alice");

		var box = GameServerFixture.Send(cb => PlayerRequest.Presentgetall(cb), p => PlayerResponse.Presentgetall(p));
		Assert.Equal(2, box.presents.Length);
		Assert.Empty(box.received);

		var one = GameServerFixture.Send(cb => PlayerRequest.Presentget(box.presents[0].managedPresentId.ToString(), 0, cb), p => PlayerResponse.Presentget(p));
		Assert.Single(one.received);
		Assert.Equal(10000 + 3000, one.player.gold);

		string rest = box.presents[1].managedPresentId.ToString();
		var all = GameServerFixture.Send(cb => PlayerRequest.Presentget(rest, 0, cb), p => PlayerResponse.Presentget(p));
		Assert.Single(all.received);
		Assert.Equal(300 + 100, all.player.limitedGem);
		Assert.Empty(GameServerFixture.Send(cb => PlayerRequest.Presentgetall(cb), p => PlayerResponse.Presentgetall(p)).presents);
	}
}
