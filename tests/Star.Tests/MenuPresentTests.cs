using System;
using Galvitia;
using UnityEngine;
using Xunit;

public class MenuPresentTests
{
	private static T Send<T>(Func<MeigewwwParam.Callback, MeigewwwParam> request, Func<MeigewwwParam, T> read) where T : class
	{
		T reply = null;
		bool done = false;
		NetworkQueueManager.Request(request(p => { reply = read(p); done = true; }));
		GameServerFixture.RunUntil(() => done);
		return reply;
	}

	[Fact]
	public void SignupPresentsAreReceivedOneThenAll()
	{
		EngineLoop.Reset();
		GameServerFixture.Start();
		string uuid = Guid.NewGuid().ToString();
		var signup = Send(cb => PlayerRequest.Signup(uuid, 1, "Alice", 0, cb), p => PlayerResponse.Signup(p));
		var login = Send(cb => PlayerRequest.Login(uuid, signup.accessToken, 1, "1.0.3", cb), p => PlayerResponse.Login(p));
		NetworkQueueManager.SetSessionId(login.sessionId);

		var box = Send(cb => PlayerRequest.Presentgetall(cb), p => PlayerResponse.Presentgetall(p));
		Assert.Equal(2, box.presents.Length);
		Assert.Empty(box.received);

		var one = Send(cb => PlayerRequest.Presentget(box.presents[0].managedPresentId.ToString(), 0, cb), p => PlayerResponse.Presentget(p));
		Assert.Single(one.received);
		Assert.Equal(10000 + 3000, one.player.gold);

		string rest = box.presents[1].managedPresentId.ToString();
		var all = Send(cb => PlayerRequest.Presentget(rest, 0, cb), p => PlayerResponse.Presentget(p));
		Assert.Equal(2, all.received.Length);
		Assert.Equal(300 + 100, all.player.limitedGem);
		Assert.Empty(Send(cb => PlayerRequest.Presentgetall(cb), p => PlayerResponse.Presentgetall(p)).presents);
	}
}
