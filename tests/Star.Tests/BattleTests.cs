using System.Linq;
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

		// a new player's quest, then Yes in the retry window that a wipe opens (StarDefineDB BattleContinueAmount: 5 gems)
		QuestDefine.eReturnLogAdd? added = null;
		quests.Request_QuestLogAdd(false, 1100010, -1, GameSystem.Inst.UserDataMng.UserBattlePartyDatas[0].MngID, -1, (r, message) => added = r);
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

	[Fact]
	public void TheJointAttackOfTwoPickedMembersFellsTheLastEnemy()
	{
		// One attack fells an enemy and fills the gauge; with the option's skip off, the tapped together button opens the
		// select, two members are picked and decided, and the cut-in and the joint attack fell the other enemy.
		BattleSystem battle = GameServerFixture.StartBattle(1100010);
		GameServerFixture.RunUntilCommandInput();
		GameServerFixture.UseCommand();
		battle.Option.SetIsSkipTogetherAttackInput(false);

		GameServerFixture.Tap("BattleUI/m_TogetherButton/m_Button");
		GameServerFixture.RunUntilShown("BattleUI/m_TogetherSelect/m_CutInButton1/m_Button");
		GameServerFixture.Tap("BattleUI/m_TogetherSelect/m_CutInButton0/m_Button");
		GameServerFixture.Tap("BattleUI/m_TogetherSelect/m_CutInButton1/m_Button");
		GameServerFixture.Tap("BattleUI/m_TogetherSelect/m_DecideButton");

		GameServerFixture.RunUntil(() => battle.EnemyParty.CheckDeadAll());
	}

	[Fact]
	public void AutoChosenFromTheMenuMarksTheButtonAndThePartyWinsAlone()
	{
		BattleSystem battle = GameServerFixture.StartBattle(1100010);
		GameServerFixture.RunUntilCommandInput();
		GameServerFixture.Tap("BattleUI/m_MenuButton");
		GameServerFixture.RunUntilShown("BattleUI/m_BattleMenuWindow/m_AutoButton");
		GameServerFixture.Tap("BattleUI/m_BattleMenuWindow/m_AutoButton");

		Assert.True(GameServerFixture.Find("BattleUI/m_AutoButton").GetComponent<Star.UI.CustomButton>().IsDecided);
		GameServerFixture.Tap("BattleUI/m_BattleMenuWindow/m_CancelButton");
		GameServerFixture.RunUntil(() => battle.EnemyParty.CheckDeadAll());
	}

	[Fact]
	public void TheOrbsHealAllRaisesThePartysHpOnceAndItsCancelUsesNothing()
	{
		// The flick of the master's portrait starts the member change (the sign-up's party of three has no bench member), with
		// the party's HP lowered as enemies' attacks leave it.
		const string PANEL = "BattleUI/m_MemberChange/m_MainGroup/m_MasterSkillPanel0/m_CustomButton";
		const string CONFIRM = "BattleUI/m_MemberChange/m_ConfirmGroup/";
		BattleSystem battle = GameServerFixture.StartBattle(1100010);
		GameServerFixture.RunUntilCommandInput();
		// the first turn's command input has begun once its command is described
		GameServerFixture.RunUntil(() => GameServerFixture.Find("BattleUI/m_Description/m_Text").GetComponent<UnityEngine.UI.Text>().text != "");
		CharacterBattleParam[] party = battle.PlayerParty.GetJoinMembers(true).Select(c => c.CharaBattle.Param).ToArray();
		foreach (CharacterBattleParam p in party)
		{
			p.CalcHp(-200);
		}
		int[] hurt = party.Select(p => p.GetHp()).ToArray();
		OpenMemberChange();
		Assert.Equal("Heal All", GameServerFixture.Find("BattleUI/m_MemberChange/m_MainGroup/m_MasterSkillPanel0/m_NameTextObj").GetComponent<UnityEngine.UI.Text>().text);

		// its confirm's cancel uses nothing, and the panel opens the confirm again, whose button uses it
		GameServerFixture.RunUntil(() => { GameServerFixture.Tap(PANEL); return Takes(CONFIRM + "m_CancelButton"); });
		GameServerFixture.Tap(CONFIRM + "m_CancelButton");
		GameServerFixture.RunUntil(() => { GameServerFixture.Tap(PANEL); return Takes(CONFIRM + "m_ExecuteSkillButton"); });
		Assert.Equal(0, battle.BSD.MstSkillCount);
		Assert.Equal(hurt, party.Select(p => p.GetHp()));
		GameServerFixture.Tap(CONFIRM + "m_ExecuteSkillButton");
		GameServerFixture.RunUntil(() => battle.BSD.MstSkillCount == 1 && GameServerFixture.IsCommandInput());
		Assert.All(party.Zip(hurt), e => Assert.True(e.First.GetHp() > e.Second));

		// used once, its panel is off for the rest of the battle: after the next turn too
		GameServerFixture.UseCommand();
		OpenMemberChange();
		Assert.False(GameServerFixture.Find(PANEL).GetComponent<Star.UI.CustomButton>().Interactable);
		GameServerFixture.Tap("BattleUI/m_MemberChange/m_BackButton");
		GameServerFixture.RunUntilCommandInput();
	}

	[Fact]
	public void AGuestsJoinWindowClosesByItsBackAndAWinProposesHerAndYesSendsTheRequest()
	{
		// another player signed up, so that the guests (players who are no friends) are never none
		GameServerFixture.SignUpAndLogIn("Bob");
		GameServerFixture.SignUpAndLogIn("Alice");

		// a guest's support, as the quest's friend select leaves it, and the quest started with it
		GameGlobalParameter param = GameSystem.Inst.GlobalParam;
		bool done = false;
		GameSystem.Inst.FriendMng.Request_GetAll(FriendDefine.eGetAllType.Both, e => done = true);
		GameServerFixture.RunUntil(() => done);
		FriendManager.FriendData guest = GameSystem.Inst.FriendMng.GetFriendDataAt(GameSystem.Inst.FriendMng.GetFriendListNum() - 1);
		Assert.Equal(FriendDefine.eType.Guest, guest.m_Type);
		param.QuestFriendData = guest;
		param.QuestUserSupportData = param.QuestFriendData.m_LeaderCharaData;
		QuestDefine.eReturnLogAdd? added = null;
		GameSystem.Inst.QuestMng.Request_QuestLogAdd(false, 1100010, -1, GameSystem.Inst.UserDataMng.UserBattlePartyDatas[0].MngID, param.QuestUserSupportData.MngID, (r, message) => added = r);
		GameServerFixture.RunUntil(() => added != null);
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Battle);
		GameServerFixture.RunUntilCommandInput();

		// her join window (the friend button pressed until the battle takes it), once open, closes by its back button to the
		// commands, and the friend button opens it again
		const string JOIN = "BattleUI/m_InterruptFriendJoinSelect";
		for (int i = 0; i < 2; i++)
		{
			GameServerFixture.RunUntil(() => { GameServerFixture.Tap("BattleUI/m_BattleFriendButton/m_Button"); return Shown(JOIN); });
			GameServerFixture.RunUntil(() => GameServerFixture.Find(JOIN).GetComponent<UnityEngine.CanvasGroup>().blocksRaycasts);
			GameServerFixture.Tap(JOIN + "/m_BackButton");
			GameServerFixture.RunUntilCommandInput();
		}
		Assert.False(Shown(JOIN));
		GameServerFixture.Tap("BattleUI/m_AutoButton");

		// the result's pages, then the proposal naming the guest; its Yes sends the request
		GameServerFixture.RunUntilShown("BattleResultUI/m_Button");
		Star.UI.Battle.BattleResultUI result = UnityEngine.Object.FindObjectOfType<Star.UI.Battle.BattleResultUI>();
		GameServerFixture.RunUntil(() =>
		{
			GameServerFixture.Call("BattleResultUI", "OnTapNext");
			GameServerFixture.Call("BattleResultUI", "OnClickNextButtonCallBack");
			return result.ProposeGroup.IsIdle();
		});
		Assert.Equal(guest.m_Name, GameServerFixture.Find("BattleResultUI/m_ProposeGroup/m_Item/m_UserName").GetComponent<UnityEngine.UI.Text>().text);
		GameServerFixture.Tap("BattleResultUI/m_ProposeGroup/m_YesButton");
		GameServerFixture.RunUntil(() => UnityEngine.Object.FindObjectOfType<Star.UI.Battle.BattleResultUI>() == null);

		// the GameServer keeps it: fetched again, the guest is one whom Alice has asked
		done = false;
		GameSystem.Inst.FriendMng.Request_GetAll(FriendDefine.eGetAllType.Both, e => done = true);
		GameServerFixture.RunUntil(() => done);
		Assert.Equal(FriendDefine.eType.SelfPropose, GameSystem.Inst.FriendMng.GetFriendData(guest.m_ID).m_Type);
	}

	[Fact]
	public void TheBattleOffersNoGlobalButtonsAndTheJointAttackShowsTwoCutInSlots()
	{
		// the quest list offers the global buttons, its battle and the result none
		GameServerFixture.SignUpAndLogIn("Alice");
		const string BACK = "GameSystem/m_GlobalUI/m_MainGroup/m_BackButton";
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Quest);
		GameServerFixture.RunUntilShown(BACK);
		QuestDefine.eReturnLogAdd? added = null;
		GameSystem.Inst.QuestMng.Request_QuestLogAdd(false, 1100010, -1, GameSystem.Inst.UserDataMng.UserBattlePartyDatas[0].MngID, -1, (r, message) => added = r);
		GameServerFixture.RunUntil(() => added != null);
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Battle);
		GameServerFixture.RunUntilCommandInput();
		Assert.False(GameServerFixture.IsReady(BACK));

		// one attack fills the gauge; the joint attack's cut-in shows the two members who join, and no third slot
		GameServerFixture.UseCommand();
		GameServerFixture.Tap("BattleUI/m_TogetherButton/m_Button");
		const string CHARA = "BattleUI/m_TogetherCutIn/m_CharaObj/m_Chara";
		GameServerFixture.RunUntil(() => Shown(CHARA + "1"));
		GameServerFixture.RunUntil(() => !Shown(CHARA + "1") || Shown(CHARA + "2"));
		Assert.False(Shown(CHARA + "2"));
		GameServerFixture.RunUntilShown("BattleResultUI/m_Button");
		Assert.False(GameServerFixture.IsReady(BACK));
	}

	// The member change, opened: it takes touches once its in-animation and the orb's cut-in are ready.
	private static void OpenMemberChange()
	{
		GameServerFixture.Call("BattleUI", "StartMemberChange");
		GameServerFixture.RunUntil(() => Shown("BattleUI/m_MemberChange") && GameServerFixture.Find("BattleUI/m_MemberChange").GetComponent<UnityEngine.CanvasGroup>().blocksRaycasts);
	}

	// a button of a window that has opened: its group takes input
	private static bool Takes(string path)
	{
		return Shown(path) && GameServerFixture.Find(path).GetComponent<Star.UI.CustomButton>().IsEnableInput;
	}

	private static bool Shown(string path)
	{
		try
		{
			return GameServerFixture.Find(path) != null;
		}
		catch (System.ArgumentException)
		{
			return false;
		}
	}
}
