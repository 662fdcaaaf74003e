using System;
using System.Linq;
using Galvitia;
using UnityEngine;
using WWWTypes;
using Xunit;

public class EditGrowthTests
{
	// キャラ強化: 同属性の素材1個で 100 x 1.2 の経験値, Lv1 の代金, 次のレベルは CharaExpDB の 100 で Lv2.
	[Fact]
	public void UpgradeWithOneSameElementSeedIsStoredByTheServer()
	{
		GameServerFixture.SignUpAndLogIn("Alice");

		PlayerResponseTypes.Charactergetall all = null;
		NetworkQueueManager.Request(PlayerRequest.Charactergetall(p => all = PlayerResponse.Charactergetall(p)));
		GameServerFixture.RunUntil(() => all != null);
		PlayerCharacter ann = all.managedCharacters.First(c => c.characterId == 1000000);

		PlayerResponseTypes.Characterupgrade up = null;
		NetworkQueueManager.Request(PlayerRequest.Characterupgrade(ann.managedCharacterId, "1", "1", p => up = PlayerResponse.Characterupgrade(p)));
		GameServerFixture.RunUntil(() => up != null);

		Assert.Equal(ResultCode.SUCCESS, up.GetResult());
		Assert.Equal(2, up.managedCharacter.level);
		Assert.Equal(120L, up.managedCharacter.exp);
		Assert.Equal(10000L - 100L, up.gold);
	}
}
