using Star;
using Xunit;

public class PlayerRequestTests
{
	[Fact]
	public void SignupThenLoginFillsTheUserDataWithWhatSignupStored()
	{
		PlayerResponseTypes.Signup signup = GameServerFixture.SignUpAndLogIn("Alice");

		UserDataManager mng = GameSystem.Inst.UserDataMng;
		Assert.True(GameSystem.Inst.LoginManager.IsLogined);
		Assert.Equal(signup.playerId, mng.UserData.ID);
		Assert.Equal("Alice", mng.UserData.Name);
		Assert.NotEmpty(mng.UserCharaDatas);
	}

	// each player record carries the seconds left to the next stamina point, so a later reply goes on with the countdown
	[Fact]
	public void ALaterReplyGoesOnWithTheStaminaCountdown()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		UserData.StaminaParam stamina = GameSystem.Inst.UserDataMng.UserData.Stamina;
		double first = 0, later = 0;
		System.DateTime start = System.DateTime.Now;
		bool done = false;
		GameSystem.Inst.LoginManager.Request_Login(null, (p, r) => { first = stamina.GetTimeToCompleteRecovery().TotalSeconds; done = true; });
		GameServerFixture.RunUntil(() => done);
		// the server's clock two seconds on
		System.DateTime at = System.DateTime.Now.AddSeconds(2);
		GameServerFixture.RunUntil(() => System.DateTime.Now > at);
		done = false;
		GameSystem.Inst.LoginManager.Request_Login(null, (p, r) => { later = stamina.GetTimeToCompleteRecovery().TotalSeconds; done = true; });
		GameServerFixture.RunUntil(() => done);

		Assert.InRange(first - later, 2, (System.DateTime.Now - start).TotalSeconds + 1);
	}
}
