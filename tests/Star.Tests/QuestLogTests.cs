using System.Linq;
using Star;
using UnityEngine;
using UnityEngine.UI;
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

		// a new player's chapter 1 opens its first quest alone
		Assert.Null(quests.GetQuestData(1100020));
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

			// the quest list as the quest scene loads it again: the win opens the next quest
			bool done = false;
			quests.Request_QuestGetAll(() => done = true);
			GameServerFixture.RunUntil(() => done);
		}
		Assert.True(user.Stamina.GetValue() < stamina);
		Assert.Equal(25L, user.Exp);
		Assert.False(quests.IsExistSaveResponse());
		Assert.Equal(1, quests.GetResult().m_BeforeMasterOrbLv);
		Assert.Equal(2, quests.GetResult().m_AfterMasterOrbLv);
		Assert.Equal(2, GameSystem.Inst.UserDataMng.UserMasterOrbDatas.Single(o => o.IsEquip).Lv);
		Assert.Equal(QuestDefine.eClearRank.StarMax, quests.GetQuestData(1100020).m_ClearRank);

		// the quest screen: three stars on each cleared quest, none on the story quest, and the chapter's 6 of 9 points
		const string PANEL = "QuestSelectUI/m_Scroll/m_ScrollRect/m_Content/m_StageSelectPanelPrefab(Clone)";
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Quest);
		GameServerFixture.RunUntilShown(PANEL + "/m_NameText");
		Assert.True(GameServerFixture.Find(PANEL + "#2").transform.Find("m_Star2").gameObject.activeSelf);
		Assert.False(GameServerFixture.Find(PANEL + "#3").transform.Find("m_Star0").gameObject.activeSelf);
		GameServerFixture.Call("QuestSelectUI", "OnClickChapterButtonCallBack");
		// a new player's first chapter select plays the chapter's opening over its panel, once the panel is filled
		GameServerFixture.RunUntil(() => Object.FindObjectOfType<Star.UI.Quest.ChapterOpenAnim>()?.IsPlaying() == true);
		Assert.Equal(" 66%", GameServerFixture.Find("QuestChapterSelectUI/m_Scroll/m_ScrollRect/m_Content/m_ChapterPanelPrefab(Clone)/m_DifficultyObj0/m_ClearPerText0").GetComponent<Text>().text);
	}

	[Fact]
	public void ANewPlayerWhoWinsChapterOneTapsBetweenItAndChapterTwoAndOpensChapterTwo()
	{
		GameServerFixture.SignUpAndLogIn("Quester");
		foreach (int questID in new[] { 1100010, 1100020, 1100030 })
		{
			GameServerFixture.ClearQuest(questID);
		}
		bool done = false;
		GameSystem.Inst.QuestMng.Request_QuestGetAll(() => done = true);
		GameServerFixture.RunUntil(() => done);
		Assert.Equal(1, GameSystem.Inst.QuestMng.GetLastChapterIndex());

		// the quests (after the last first clear's reward), their chapter button, chapter 2's opening, then left, right and chapter 2's panel
		const string SCROLL = "QuestChapterSelectUI/m_Scroll/";
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Quest);
		GameServerFixture.RunUntilShown("RewardUI/m_MainGroup/m_CloseButton");
		GameServerFixture.Tap("RewardUI/m_MainGroup/m_CloseButton");
		GameServerFixture.RunUntilShown("QuestSelectUI/m_ChapterButton");
		GameServerFixture.Tap("QuestSelectUI/m_ChapterButton");
		Star.UI.Quest.ChapterOpenAnim opening = null;
		GameServerFixture.RunUntil(() => (opening = Object.FindObjectOfType<Star.UI.Quest.ChapterOpenAnim>())?.IsPlaying() == true);
		// its screen, shown while the opening plays, ends it with a tap once it waits for one
		GameServerFixture.RunUntil(() =>
		{
			if (opening.transform.Find("m_ScreenObj").gameObject.activeSelf)
			{
				GameServerFixture.Tap("QuestChapterSelectUI/m_ChapterOpenAnim/m_ScreenObj");
			}
			return !opening.IsPlaying();
		});
		GameServerFixture.RunUntilShown(SCROLL + "m_LButton");
		GameServerFixture.Tap(SCROLL + "m_LButton");
		GameServerFixture.RunUntilShown(SCROLL + "m_RButton");
		GameServerFixture.Tap(SCROLL + "m_RButton");
		GameServerFixture.RunUntilShown(SCROLL + "m_LButton");
		GameServerFixture.Tap(SCROLL + "m_ScrollRect/m_Content/m_ChapterPanelPrefab(Clone)#2");
		GameServerFixture.RunUntil(() => GameServerFixture.IsReady("QuestSelectUI/m_TitleText") && GameServerFixture.Find("QuestSelectUI/m_TitleText").GetComponent<Text>().text == "第2章");
	}
}
