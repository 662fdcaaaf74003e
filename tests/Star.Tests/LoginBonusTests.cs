/*
 * Checks that the login bonus is offered only on the first request of the day: day index 0 with a
 * gold present, and nothing on a second request.
 */
using System;
using Galvitia;
using Star;
using UnityEngine;
using Xunit;

public class LoginBonusTests
{
	[Fact]
	public void TheLoginBonusComesWithTheFirstLoginOfTheDayOnly()
	{
		GameServerFixture.SignUpAndLogIn("Mia");

		// A new LoginManager is used, separate from the one the sign-in went through.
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
