using Star;
using UnityEngine.UI;
using Xunit;

public class EventQuestTests
{
	[Fact]
	public void TheEventCategoryListsItsGroupWhoseQuestIsWonAndKeptCleared()
	{
		GameServerFixture.SignUpAndLogIn("Eve");
		QuestManager quests = GameSystem.Inst.QuestMng;

		// the quest building's back button leads to the categories: the story, then the event, whose group opens its quest list
		const string PANEL = "QuestSelectUI/m_Scroll/m_ScrollRect/m_Content/m_StageSelectPanelPrefab(Clone)";
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Quest);
		GameServerFixture.RunUntilShown(PANEL);
		GameServerFixture.Tap("GameSystem/m_GlobalUI/m_MainGroup/m_BackButton");
		GameServerFixture.RunUntilShown("QuestCategorySelectUI/m_Scroll/m_Content/m_CategoryItem(Clone)#2");
		GameServerFixture.Tap("QuestCategorySelectUI/m_Scroll/m_Content/m_CategoryItem(Clone)#2");
		GameServerFixture.RunUntilShown("QuestGroupSelectUI/m_Scroll/m_Content/m_GroupItem(Clone)");
		GameServerFixture.Tap("QuestGroupSelectUI/m_Scroll/m_Content/m_GroupItem(Clone)");
		GameServerFixture.RunUntilShown(PANEL + "/m_NameText");
		QuestManager.EventData ev = quests.GetEventGroupData(quests.GetSelectQuest().m_GroupID).m_EventDatas[0];
		Assert.Equal(quests.GetQuestData(ev.m_QuestID).m_Param.m_QuestName, GameServerFixture.Find(PANEL + "/m_NameText").GetComponent<Text>().text);

		// its party screen's start sends the event's id; the battle's win is sent as BattleSystem sends it when no member fell
		GameServerFixture.Call("QuestSelectUI/m_Scroll", "OnTapButton 0");
		GameServerFixture.RunUntilShown("PartyEditUI/m_MainGroupEx/m_StandardControlPanel/m_DecideButton");
		GameServerFixture.Tap("PartyEditUI/m_MainGroupEx/m_StandardControlPanel/m_DecideButton");
		GameServerFixture.RunUntilShown("QuestFriendSelectUI");
		GameServerFixture.Call("QuestFriendSelectUI", "OnClickNoFriendButtonCallBack");
		GameServerFixture.RunUntilShown("PartyEditUI/m_MainGroupEx/m_QuestStartControlPanel/m_QuestStartButton");
		GameServerFixture.Tap("PartyEditUI/m_MainGroupEx/m_QuestStartControlPanel/m_QuestStartButton");
		GameServerFixture.RunUntilCommandInput();
		quests.GetResult().m_ClearRank = QuestDefine.eClearRank.StarMax;
		bool cleared = false;
		quests.Request_QuestSuccess(UnityEngine.Object.FindObjectOfType<BattleSystem>().PlayerParty, (p, r) => cleared = true);
		GameServerFixture.RunUntil(() => cleared);

		// the server keeps the clear for the event's quest
		bool done = false;
		quests.Request_QuestGetAll(() => done = true);
		GameServerFixture.RunUntil(() => done);
		Assert.True(quests.GetQuestData(ev.m_QuestID).IsEventQuest());
		Assert.Equal(QuestDefine.eClearRank.StarMax, quests.GetQuestData(ev.m_QuestID).m_ClearRank);
	}
}
