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
		long gems = GameSystem.Inst.UserDataMng.UserData.Gem;
		// the battle's result as BattleSystem leaves it for the quest
		GameServerFixture.ClearQuest(1100010);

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
