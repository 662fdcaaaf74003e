using System;
using System.Collections.Generic;
using Galvitia;
using UnityEngine;
using Xunit;

public class GachaTests
{
	[Fact]
	public void TenDrawAddsTenCharactersAndSpendsGemsThenRefusesWhenShort()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		int before = GameServerFixture.Send(cb => PlayerRequest.Getall(cb), p => PlayerResponse.Getall(p)).managedCharacters.Length;

		var draw = GameServerFixture.Send(cb => GachaRequest.Draw(1, (int)Star.GachaDefine.ePlayType.Gem10, -1, false, cb), p => GachaResponse.Draw(p));
		Assert.Equal(10, draw.gachaResults.Length);
		Assert.Equal(300 - 250, draw.player.limitedGem);
		Assert.Equal(before + 10, GameServerFixture.Send(cb => PlayerRequest.Getall(cb), p => PlayerResponse.Getall(p)).managedCharacters.Length);

		var refused = GameServerFixture.Send(cb => GachaRequest.Draw(1, (int)Star.GachaDefine.ePlayType.Gem10, -1, false, cb),
			p => GachaResponse.Draw(p, ResponseCommon.DialogType.None, new List<WWWTypes.ResultCode> { WWWTypes.ResultCode.GEM_IS_SHORT }));
		Assert.Equal((int)WWWTypes.ResultCode.GEM_IS_SHORT, refused.resultCode);
		Assert.Equal(before + 10, GameServerFixture.Send(cb => PlayerRequest.Getall(cb), p => PlayerResponse.Getall(p)).managedCharacters.Length);
	}
}
