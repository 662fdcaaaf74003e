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
}
