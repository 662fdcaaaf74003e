using Star;
using Xunit;

public class BattleTests
{
	[Fact]
	public void ARetryAfterTheWipeSpendsTheContinueGemsAndKeepsTheQuestOpen()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		QuestManager quests = GameSystem.Inst.QuestMng;
		UserData user = GameSystem.Inst.UserDataMng.UserData;

		// the quest whose enemies beat a new party, then Yes in the retry window (StarDefineDB BattleContinueAmount: 5 gems)
		QuestDefine.eReturnLogAdd? added = null;
		quests.Request_QuestLogAdd(false, 1100040, -1, GameSystem.Inst.UserDataMng.UserBattlePartyDatas[0].MngID, -1, (r, message) => added = r);
		GameServerFixture.RunUntil(() => added != null);
		long recvID = quests.WorkRecvID;
		long gems = user.Gem;

		PlayerResponseTypes.Questlogretry retry = null;
		quests.Request_QuestRetry((p, r) => retry = r);
		GameServerFixture.RunUntil(() => retry != null);

		Assert.Equal(gems - 5, user.Gem);
		Assert.Equal(recvID, quests.WorkRecvID);
		Assert.True(quests.IsExistSaveResponse());
	}
}
