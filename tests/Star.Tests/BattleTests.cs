using System.Linq;
using Galvitia;
using Star;
using Xunit;

public class BattleTests
{
	[Fact]
	public void ALostQuestIsStoredAsFailedWithNoClearAndNoReward()
	{
		GameServerFixture.SignUpAndLogIn("Alice");

		var add = GameServerFixture.Send(cb => PlayerRequest.Questlogadd(0, 1100010, -1, -1, "", cb), p => PlayerResponse.Questlogadd(p));
		// as QuestManager.Request_QuestFailed sends it: state 1, no rank, nothing used or dropped
		var set = GameServerFixture.Send(cb => PlayerRequest.Questlogset(add.orderReceiveId, 1, (int)QuestDefine.eClearRank.None, "", "", "", "", 0, 0, 0, 0, cb), p => PlayerResponse.Questlogset(p));

		Assert.Equal(WWWTypes.ResultCode.SUCCESS, set.GetResult());
		Assert.Equal(add.player.exp, set.player.exp);
		Assert.Null(set.rewardFirst);
		Assert.DoesNotContain(GameServerFixture.Send(cb => PlayerRequest.Questloggetall(2, cb), p => PlayerResponse.Questloggetall(p)).playerQuestLogs, l => l.orderReceiveId == add.orderReceiveId);
		var log = GameServerFixture.Send(cb => PlayerRequest.Questloggetall(1, cb), p => PlayerResponse.Questloggetall(p)).playerQuestLogs.Single(l => l.orderReceiveId == add.orderReceiveId);
		Assert.Equal(0, log.clearRank);
	}

	[Fact]
	public void ARetryAfterTheWipeSpendsTheContinueGemsAndKeepsTheQuestOpen()
	{
		GameServerFixture.SignUpAndLogIn("Alice");

		// the quest whose enemies beat a new party, then Yes in the retry window (StarDefineDB BattleContinueAmount: 5 gems)
		var add = GameServerFixture.Send(cb => PlayerRequest.Questlogadd(0, 1100040, -1, -1, "", cb), p => PlayerResponse.Questlogadd(p));
		var retry = GameServerFixture.Send(cb => PlayerRequest.Questlogretry(add.orderReceiveId, "", cb), p => PlayerResponse.Questlogretry(p));

		Assert.Equal(WWWTypes.ResultCode.SUCCESS, retry.GetResult());
		Assert.Equal(add.orderReceiveId, retry.orderReceiveId);
		Assert.Equal(add.player.limitedGem + add.player.unlimitedGem - 5, retry.player.limitedGem + retry.player.unlimitedGem);
	}
}
