using System;
using Galvitia;
using UnityEngine;
using Xunit;

public class PlayerRequestTests
{
	[Fact]
	public void SignupThenLoginThenGetAllReturnsWhatSignupStored()
	{
		EngineLoop.Reset();
		GameServerFixture.Start();
		string uuid = Guid.NewGuid().ToString();

		PlayerResponseTypes.Signup signup = null;
		NetworkQueueManager.Request(PlayerRequest.Signup(uuid, 1, "Alice", 0, p => signup = PlayerResponse.Signup(p)));
		GameServerFixture.RunUntil(() => signup != null);
		Assert.NotNull(signup);
		Assert.False(string.IsNullOrEmpty(signup.accessToken));

		PlayerResponseTypes.Login login = null;
		NetworkQueueManager.Request(PlayerRequest.Login(uuid, signup.accessToken, 1, "1.0.3", p => login = PlayerResponse.Login(p)));
		GameServerFixture.RunUntil(() => login != null);
		Assert.NotNull(login);
		NetworkQueueManager.SetSessionId(login.sessionId);

		PlayerResponseTypes.Getall all = null;
		NetworkQueueManager.Request(PlayerRequest.Getall(p => all = PlayerResponse.Getall(p)));
		GameServerFixture.RunUntil(() => all != null);
		Assert.NotNull(all);
		Assert.Equal(signup.playerId, all.player.id);
		Assert.Equal("Alice", all.player.name);
	}
}
