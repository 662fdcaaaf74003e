using System;
using System.Linq;
using Galvitia;
using UnityEngine;
using Xunit;

public class QuestLogTests
{
	[Fact]
	public void QuestLogAddThenClearedSetIsStoredWithExperienceAndDrops()
	{
		EngineLoop.Reset();
		GameServerFixture.Start();
		string uuid = Guid.NewGuid().ToString();
		PlayerResponseTypes.Signup signup = null;
		NetworkQueueManager.Request(PlayerRequest.Signup(uuid, 1, "Quester", 0, p => signup = PlayerResponse.Signup(p)));
		GameServerFixture.RunUntil(() => signup != null);
		PlayerResponseTypes.Login login = null;
		NetworkQueueManager.Request(PlayerRequest.Login(uuid, signup.accessToken, 1, "1.0.3", p => login = PlayerResponse.Login(p)));
		GameServerFixture.RunUntil(() => login != null);
		NetworkQueueManager.SetSessionId(login.sessionId);

		PlayerResponseTypes.Questlogadd add = null;
		NetworkQueueManager.Request(PlayerRequest.Questlogadd(0, 1100020, -1, -1, "", p => add = PlayerResponse.Questlogadd(p)));
		GameServerFixture.RunUntil(() => add != null);
		Assert.Equal(WWWTypes.ResultCode.SUCCESS, add.GetResult());
		long staminaAfterAdd = add.player.stamina;

		PlayerResponseTypes.Questlogset set = null;
		NetworkQueueManager.Request(PlayerRequest.Questlogset(add.orderReceiveId, 2, 3, "", "1:2", "", "", 0, 0, 0, 0, p => set = PlayerResponse.Questlogset(p)));
		GameServerFixture.RunUntil(() => set != null);
		Assert.Equal(WWWTypes.ResultCode.SUCCESS, set.GetResult());
		Assert.Equal(15L, set.player.exp);
		Assert.Equal(staminaAfterAdd, set.player.stamina);
		Assert.Contains(set.itemSummary, i => i.id == 1 && i.amount == 12);

		PlayerResponseTypes.Questloggetall all = null;
		NetworkQueueManager.Request(PlayerRequest.Questloggetall(2, p => all = PlayerResponse.Questloggetall(p)));
		GameServerFixture.RunUntil(() => all != null);
		Assert.Contains(all.playerQuestLogs, l => l.orderReceiveId == add.orderReceiveId && l.questId == 1100020 && l.clearRank == 3);
	}
}
