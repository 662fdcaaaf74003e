using System;
using Galvitia;
using Star;
using UnityEngine;
using Xunit;

public class LoginBonusTests
{
	private static T Send<T>(Func<MeigewwwParam.Callback, MeigewwwParam> request, Func<MeigewwwParam, T> response) where T : class
	{
		T res = null;
		NetworkQueueManager.Request(request(p => res = response(p)));
		GameServerFixture.RunUntil(() => res != null);
		Assert.NotNull(res);
		return res;
	}

	[Fact]
	public void TheLoginBonusComesWithTheFirstLoginOfTheDayOnly()
	{
		EngineLoop.Reset();
		GameServerFixture.Start();
		string uuid = Guid.NewGuid().ToString();
		PlayerResponseTypes.Signup signup = Send(cb => PlayerRequest.Signup(uuid, 1, "Mia", 0, cb), p => PlayerResponse.Signup(p));
		PlayerResponseTypes.Login login = Send(cb => PlayerRequest.Login(uuid, signup.accessToken, 1, "1.0.3", cb), p => PlayerResponse.Login(p));
		NetworkQueueManager.SetSessionId(login.sessionId);

		LoginManager mng = new LoginManager();
		bool done = false;
		mng.Request_LoginBonus(() => done = true, false);
		GameServerFixture.RunUntil(() => done);
		Assert.True(mng.IsAvailableLoginBonus());
		Assert.Equal(0, mng.GetLoginBonusNormal().m_DayIndex);
		Assert.Equal(ePresentType.Gold, mng.GetLoginBonusNormal().m_Days[0].m_Presents[0].m_PresentType);

		done = false;
		mng.Request_LoginBonus(() => done = true, false);
		GameServerFixture.RunUntil(() => done);
		Assert.False(mng.IsAvailableLoginBonus());
	}
}
