using System.Collections.Generic;
using System.Linq;
using Star;
using Xunit;

public class MenuPresentTests
{
	[Fact]
	public void AllSignupPresentsAreReceivedAtOnce()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		PresentManager presents = GameSystem.Inst.PresentMng;
		UserData user = GameSystem.Inst.UserDataMng.UserData;
		bool done = false;
		presents.Request_GetPresentList(e => done = true);
		GameServerFixture.RunUntil(() => done);
		List<long> all = presents.GetPresentList().Select(p => p.m_MngID).ToList();
		Assert.Equal(3, all.Count);

		// as the present window's "receive all" sends them: every present's id in one request
		done = false;
		presents.Request_Get(all, e => done = true);
		GameServerFixture.RunUntil(() => done);

		Assert.Equal(3, presents.GetGotList().Count);
		Assert.Empty(presents.GetPresentList());
		Assert.Equal(10000 + 3000, user.Gold);
		Assert.Equal(300 + 100, user.LimitedGem);
		Assert.Equal(0, GameSystem.Inst.UserDataMng.NoticePresentCount);
	}
}
