using System.Linq;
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

		// the tutorial's quest (50 orb EXP, no stamina), then 1100020 (60): the orb reaches the 100 that MasterOrbExpDB puts Lv 2 at
		foreach (int questID in new[] { 1100010, 1100020 })
		{
			QuestDefine.eReturnLogAdd? added = null;
			quests.Request_QuestLogAdd(false, questID, -1, partyMngID, -1, (r, message) => added = r);
			GameServerFixture.RunUntil(() => added != null);
			Assert.Equal(QuestDefine.eReturnLogAdd.Success, added);

			// the battle's result as BattleSystem leaves it when no member fell, for the party that fought
			quests.GetResult().m_ClearRank = QuestDefine.eClearRank.StarMax;
			bool cleared = false;
			quests.Request_QuestSuccess(new BattlePartyData(BattleDefine.ePartyType.Player, new[] { 0, 1, 2 }) { PartyMngID = partyMngID }, (p, r) => cleared = true);
			GameServerFixture.RunUntil(() => cleared);
		}
		Assert.True(user.Stamina.GetValue() < stamina);
		Assert.Equal(25L, user.Exp);
		Assert.False(quests.IsExistSaveResponse());
		Assert.Equal(1, quests.GetResult().m_BeforeMasterOrbLv);
		Assert.Equal(2, quests.GetResult().m_AfterMasterOrbLv);
		Assert.Equal(2, GameSystem.Inst.UserDataMng.UserMasterOrbDatas.Single(o => o.IsEquip).Lv);

		// the quest list as the quest scene loads it again
		bool done = false;
		quests.Request_QuestGetAll(() => done = true);
		GameServerFixture.RunUntil(() => done);
		Assert.Equal(QuestDefine.eClearRank.StarMax, quests.GetQuestData(1100020).m_ClearRank);
	}
}
