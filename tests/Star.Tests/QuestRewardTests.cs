using Star;
using Star.UI;
using UnityEngine.UI;
using Xunit;

public class QuestRewardTests
{
	private const string RESULT = "BattleResultUI/m_Button";

	// the tutorial quest started with the first party
	private static void StartQuest(long partyMngID)
	{
		QuestDefine.eReturnLogAdd? added = null;
		GameSystem.Inst.QuestMng.Request_QuestLogAdd(false, 1100010, -1, partyMngID, -1, (r, message) => added = r);
		GameServerFixture.RunUntil(() => added != null);
	}

	// the tutorial quest fought out in the battle scene up to its result screen
	private static void FightUntilTheResult(long partyMngID)
	{
		StartQuest(partyMngID);
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Battle);
		GameServerFixture.RunUntil(() =>
		{
			if (GameServerFixture.IsCommandInput())
			{
				GameServerFixture.Call(GameServerFixture.COMMAND, "OnPointerDownCallBack");
				GameServerFixture.Call(GameServerFixture.COMMAND, "OnPointerClickCallBack");
			}
			return GameServerFixture.IsReady(RESULT);
		});
	}

	// "Clear a quest" (MissionData m_PopupTiming 2: the battle's) pops up while the won quest's result is on the screen
	[Fact]
	public void AWonQuestPopsUpItsClearMissionOnTheResultScreen()
	{
		const string POPUP = "MissionPreComp(Clone)/Base/TargetText";
		GameServerFixture.SignUpAndLogIn("Quester");
		FightUntilTheResult(GameSystem.Inst.UserDataMng.UserBattlePartyDatas[0].MngID);
		GameServerFixture.RunUntil(() => GameServerFixture.IsReady(POPUP) && GameServerFixture.Find(POPUP).GetComponent<Text>().text == "Clear a quest");

		Assert.True(GameServerFixture.IsReady(RESULT));
	}
	// Twenty wins of the tutorial quest (10 player exp, 50 character exp each): each character's level is what CharaExpDB
	// gives for its exp (the party's 1000: Lv.6), and the player's rank is the one whose MasterRankDB step holds its 200 exp (Lv.2)
	[Fact]
	public void AfterWinsTheLevelsAreWhatTheExperienceTablesGive()
	{
		GameServerFixture.SignUpAndLogIn("Quester");
		for (int i = 0; i < 20; i++)
		{
			GameServerFixture.ClearQuest(1100010);
		}

		UserDataManager user = GameSystem.Inst.UserDataMng;
		Assert.Contains(user.UserCharaDatas, c => c.Param.Exp == 1000);
		Assert.All(user.UserCharaDatas, c => Assert.Equal(EditUtility.SimulateCharaLvOnly(c.Param.CharaID, c.Param.MaxLv, c.Param.Exp), c.Param.Lv));
		MasterRankDB ranks = GameSystem.Inst.DbMng.MasterRankDB;
		Assert.InRange(ranks.GetCurrentExp(user.UserData.Lv, user.UserData.Exp), 0, ranks.GetNextExp(user.UserData.Lv) - 1);
	}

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

	// The tutorial quest's friendship exp (50) twice: each member's friendship reaches Lv.2 (NamedFriendshipExpDB: 100 to the
	// next), the battle result shows the level-ups one at a time, and back on the quests the story Ann's level unlocks is
	// offered and plays.
	[Fact]
	public void AFriendshipLevelUpShowsItsWindowAndTheStoryItUnlocksIsOfferedAndPlays()
	{
		const string CLOSE = "GameSystem/m_CharaUnlockWindow/m_UnlockButtonObj/m_CloseButton";
		const string PLAY = "GameSystem/m_CharaUnlockWindow/m_ADVButtonObj/m_ADVButton";
		GameServerFixture.SignUpAndLogIn("Quester");
		long partyMngID = GameSystem.Inst.UserDataMng.UserBattlePartyDatas[0].MngID;
		GameServerFixture.ClearQuest(1100010);
		Assert.Equal(1, GameSystem.Inst.UserDataMng.GetUserNamedData((eCharaNamedType)0).FriendShip);

		// the second clear fought out, its result paged on to the characters' page
		FightUntilTheResult(partyMngID);
		CharaUnlockWindow window = GameSystem.Inst.CharaUnlockWindow;
		GameServerFixture.RunUntil(() =>
		{
			if (GameServerFixture.IsReady(RESULT))
			{
				GameServerFixture.Call("BattleResultUI", "OnTapNext");
			}
			return window.IsOpen();
		});
		Assert.Equal(2, GameSystem.Inst.UserDataMng.GetUserNamedData((eCharaNamedType)0).FriendShip);
		Assert.Equal("Ann's friendship rose to Lv.2!", GameServerFixture.Find("GameSystem/m_CharaUnlockWindow/m_MainText").GetComponent<Text>().text);
		Assert.Contains("Story \"Ann's Day Off\" unlocked", GameServerFixture.Find("GameSystem/m_CharaUnlockWindow/m_DetailText").GetComponent<Text>().text);

		// each level-up closed in turn, the result left for the quests, whose screen offers the story
		GameServerFixture.RunUntil(() =>
		{
			if (window.IsOpen() && GameServerFixture.IsReady(CLOSE))
			{
				GameServerFixture.Tap(CLOSE);
			}
			else if (!window.IsOpen() && GameServerFixture.IsReady("BattleResultUI/m_ItemRewardUI"))
			{
				GameServerFixture.Call("BattleResultUI", "OnClickNextButtonCallBack");
			}
			return window.IsOpen() && GameServerFixture.IsReady(PLAY) && GameServerFixture.Find(PLAY).GetComponent<CustomButton>().IsEnableInput;
		});
		GameServerFixture.Tap(PLAY);
		GameServerFixture.RunUntil(() =>
		{
			if (GameServerFixture.IsReady("ADVPlayer/m_ScreenButton"))
			{
				GameServerFixture.Tap("ADVPlayer/m_ScreenButton");
			}
			return GameSystem.Inst.UserDataMng.UserAdvData.IsOccurredAdv(2000000);
		});
	}
}
