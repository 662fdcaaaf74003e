using Star;
using Xunit;

public class QuestLogTests
{
	[Fact]
	public void AClearedQuestIsStoredWithExperienceAndShowsClearedInTheQuestList()
	{
		GameServerFixture.SignUpAndLogIn("Quester");
		QuestManager quests = GameSystem.Inst.QuestMng;
		UserData user = GameSystem.Inst.UserDataMng.UserData;
		long partyMngID = GameSystem.Inst.UserDataMng.UserBattlePartyDatas[0].MngID;
		int stamina = user.Stamina.GetValue();

		QuestDefine.eReturnLogAdd? added = null;
		quests.Request_QuestLogAdd(false, 1100020, -1, partyMngID, -1, (r, message) => added = r);
		GameServerFixture.RunUntil(() => added != null);
		Assert.Equal(QuestDefine.eReturnLogAdd.Success, added);
		Assert.True(user.Stamina.GetValue() < stamina);

		// the battle's result as BattleSystem leaves it when no member fell, for the party that fought
		quests.GetResult().m_ClearRank = QuestDefine.eClearRank.StarMax;
		bool done = false;
		quests.Request_QuestSuccess(new BattlePartyData(BattleDefine.ePartyType.Player, new[] { 0, 1, 2 }) { PartyMngID = partyMngID }, (p, r) => done = true);
		GameServerFixture.RunUntil(() => done);
		Assert.Equal(15L, user.Exp);
		Assert.False(quests.IsExistSaveResponse());

		// the quest list as the quest scene loads it again
		done = false;
		quests.Request_QuestGetAll(() => done = true);
		GameServerFixture.RunUntil(() => done);
		Assert.Equal(QuestDefine.eClearRank.StarMax, quests.GetQuestData(1100020).m_ClearRank);
	}
}
