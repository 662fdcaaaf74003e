/*
 * Checks a ten-draw: it adds ten characters and costs 250 of the 300 starting limited gems. A
 * second ten-draw with the remaining 50 is refused as GemIsShort and changes neither characters
 * nor gems.
 */
using Star;
using Xunit;

public class GachaTests
{
	[Fact]
	public void TenDrawAddsTenCharactersAndSpendsGemsThenRefusesWhenShort()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		UserDataManager mng = GameSystem.Inst.UserDataMng;
		int before = mng.UserCharaDatas.Count;

		GachaDefine.eReturnGachaPlay? ret = null;
		GameSystem.Inst.Gacha.Request_GachaPlay(1, GachaDefine.ePlayType.Gem10, (r, message) => ret = r);
		// ret stays null until the callback runs, so the wait ends on the server's answer.
		GameServerFixture.RunUntil(() => ret != null);
		Assert.Equal(GachaDefine.eReturnGachaPlay.Success, ret);
		Assert.Equal(10, GameSystem.Inst.Gacha.GetResultNum());
		Assert.Equal(before + 10, mng.UserCharaDatas.Count);
		Assert.Equal(300 - 250, mng.UserData.LimitedGem);

		ret = null;
		GameSystem.Inst.Gacha.Request_GachaPlay(1, GachaDefine.ePlayType.Gem10, (r, message) => ret = r);
		GameServerFixture.RunUntil(() => ret != null);
		Assert.Equal(GachaDefine.eReturnGachaPlay.GemIsShort, ret);
		Assert.Equal(before + 10, mng.UserCharaDatas.Count);
		Assert.Equal(300 - 250, mng.UserData.LimitedGem);
	}
}
