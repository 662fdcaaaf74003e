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

	// 進化: Cleo は限界突破1回 (結晶1個) でレベル上限 3, 強化素材3個で Lv3 になり, 通常素材 (羽1個) のレシピ 2 で進化する.
	[Fact]
	public void CleoAtMaxLimitBreakAndLevelEvolvesAndIsStored()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		long cleo = GameServerFixture.Send(cb => PlayerRequest.Charactergetall(cb), p => PlayerResponse.Charactergetall(p)).managedCharacters.First(c => c.characterId == 1002000).managedCharacterId;
		GameServerFixture.Send(cb => PlayerRequest.Characterlimitbreak(new PlayerRequestTypes.Characterlimitbreak { managedCharacterId = cleo, recipeId = 1, itemIndex = 0 }, cb), p => PlayerResponse.Characterlimitbreak(p));
		var up = GameServerFixture.Send(cb => PlayerRequest.Characterupgrade(new PlayerRequestTypes.Characterupgrade { managedCharacterId = cleo, itemId = "1", amount = "3" }, cb), p => PlayerResponse.Characterupgrade(p));
		Assert.Equal(3, up.managedCharacter.level);
		Assert.Equal(3, up.managedCharacter.levelLimit);

		var evo = GameServerFixture.Send(cb => PlayerRequest.Characterevolution(new PlayerRequestTypes.Characterevolution { managedCharacterId = cleo, recipeId = 2 }, cb), p => PlayerResponse.Characterevolution(p));
		Assert.Equal(ResultCode.SUCCESS, evo.GetResult());
		Assert.DoesNotContain(evo.itemSummary, i => i.id == 5);

		PlayerCharacter after = GameServerFixture.Send(cb => PlayerRequest.Charactergetall(cb), p => PlayerResponse.Charactergetall(p)).managedCharacters.Single(c => c.managedCharacterId == cleo);
		Assert.Equal((1002001, 3, 10, 0), (after.characterId, after.level, after.levelLimit, after.levelBreak));
	}
}
