using Star;
using UnityEngine.UI;
using Xunit;

public class QuestRewardTests
{
	[Fact]
	public void AFirstClearShowsItsGemsAndTheQuestClearedWhenTheQuestSceneComesBack()
	{
		GameServerFixture.SignUpAndLogIn("Quester");
		QuestManager quests = GameSystem.Inst.QuestMng;
		long partyMngID = GameSystem.Inst.UserDataMng.UserBattlePartyDatas[0].MngID;
		QuestDefine.eReturnLogAdd? added = null;
		quests.Request_QuestLogAdd(false, 1100010, -1, partyMngID, -1, (r, message) => added = r);
		GameServerFixture.RunUntil(() => added != null);
		long gems = GameSystem.Inst.UserDataMng.UserData.Gem;
		// the battle's result as BattleSystem leaves it for the quest
		quests.GetResult().m_QuestID = 1100010;
		quests.GetResult().m_ClearRank = QuestDefine.eClearRank.Star1;
		bool cleared = false;
		quests.Request_QuestSuccess(new BattlePartyData(BattleDefine.ePartyType.Player, new[] { 0, 1, 2 }) { PartyMngID = partyMngID }, (p, r) => cleared = true);
		GameServerFixture.RunUntil(() => cleared);

		// the quest scene, as the battle's result leads back to it: the first clear's 10 gems, then the quests
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Quest);
		GameServerFixture.RunUntilShown("RewardUI/m_MainGroup/m_CloseButton");
		Assert.Equal("x10", GameServerFixture.Find("RewardUI/m_MainGroup/m_RewardPanel/m_NumText").GetComponent<Text>().text);
		Assert.Equal(gems + 10, GameSystem.Inst.UserDataMng.UserData.Gem);
		GameServerFixture.Tap("RewardUI/m_MainGroup/m_CloseButton");
		GameServerFixture.RunUntilShown("QuestSelectUI");
		// fetched again on the way in, as the party screen's story skip reads it
		Assert.NotEqual(QuestDefine.eClearRank.None, quests.GetQuestData(1100010).m_ClearRank);
	}
}
