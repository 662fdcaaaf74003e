using System;
using System.Collections.Generic;
using Galvitia;
using UnityEngine;
using Xunit;

public class GachaTests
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
	public void TenDrawAddsTenCharactersAndSpendsGemsThenRefusesWhenShort()
	{
		EngineLoop.Reset();
		GameServerFixture.Start();
		string uuid = Guid.NewGuid().ToString();
		var signup = Send(cb => PlayerRequest.Signup(uuid, 1, "Alice", 0, cb), p => PlayerResponse.Signup(p));
		var login = Send(cb => PlayerRequest.Login(uuid, signup.accessToken, 1, "1.0.3", cb), p => PlayerResponse.Login(p));
		NetworkQueueManager.SetSessionId(login.sessionId);
		int before = Send(cb => PlayerRequest.Getall(cb), p => PlayerResponse.Getall(p)).managedCharacters.Length;

		var draw = Send(cb => GachaRequest.Draw(1, (int)Star.GachaDefine.ePlayType.Gem10, -1, false, cb), p => GachaResponse.Draw(p));
		Assert.Equal(10, draw.gachaResults.Length);
		Assert.Equal(300 - 250, draw.player.limitedGem);
		Assert.Equal(before + 10, Send(cb => PlayerRequest.Getall(cb), p => PlayerResponse.Getall(p)).managedCharacters.Length);

		var refused = Send(cb => GachaRequest.Draw(1, (int)Star.GachaDefine.ePlayType.Gem10, -1, false, cb),
			p => GachaResponse.Draw(p, ResponseCommon.DialogType.None, new List<WWWTypes.ResultCode> { WWWTypes.ResultCode.GEM_IS_SHORT }));
		Assert.Equal((int)WWWTypes.ResultCode.GEM_IS_SHORT, refused.resultCode);
		Assert.Equal(before + 10, Send(cb => PlayerRequest.Getall(cb), p => PlayerResponse.Getall(p)).managedCharacters.Length);
	}
}
