using Star;
using UnityEngine;
using Xunit;

public class BattleDebugTests
{
	[Fact]
	public void TheStartedQuestAndItsPartyComeBackAtLogInForTheDebugBattle()
	{
		GameServerFixture.SignUpAndLogIn("Debugger");
		bool done = false;
		GameSystem.Inst.TutorialMng.Request_TutorialFinish(() => done = true);
		GameServerFixture.RunUntil(() => done);
		string save = EngineLoop.DataFolder;
		long partyMngID = GameSystem.Inst.UserDataMng.UserBattlePartyDatas[0].MngID;
		QuestDefine.eReturnLogAdd? added = null;
		GameSystem.Inst.QuestMng.Request_QuestLogAdd(false, 1100010, -1, partyMngID, -1, (r, message) => added = r);
		GameServerFixture.RunUntil(() => added != null);
		long recvID = GameSystem.Inst.QuestMng.WorkRecvID;

		// the BattleDebug scene with the same save: its log-in hands the open quest to QuestManager, and its main state wakes the battle on it
		GameServerFixture.LogInAgain(save, "BattleDebug");
		BattleSystem battle = Object.FindObjectOfType<BattleSystem>();
		GameServerFixture.RunUntil(() => battle.PlayerParty != null);

		Assert.Equal(1100010, battle.BSD.QuestID);
		Assert.Equal(recvID, battle.BSD.RecvID);
		Assert.Equal(partyMngID, battle.BSD.PtyMngID);

		// the wave's save holds the party's commands (past the tutorial); rebuilt from it, the class skill and the joint attack act
		GameServerFixture.RunUntilCommandInput();
		GameServerFixture.RunUntil(() => !GameSystem.Inst.QuestMng.IsRequestingSaveBSD);
		GameServerFixture.LogInAgain(save, "BattleDebug");
		battle = Object.FindObjectOfType<BattleSystem>();
		GameServerFixture.RunUntilCommandInput();
		// the first button picks the class skill, which then stands second, as the picked command does: Guard Up raises its
		// user's defence, hurts no enemy, and the turn passes; the next member's attack fells an enemy and fills the gauge
		GameServerFixture.RunUntil(() =>
		{
			GameServerFixture.Call("BattleUI/m_CommandSet/m_Parent/m_CommandButtonPrefab(Clone)#1", "OnPointerDownCallBack");
			return GameServerFixture.Find("BattleUI/m_Description/m_Text").GetComponent<UnityEngine.UI.Text>().text == "Guard Up.";
		});
		GameServerFixture.UseCommand();
		Assert.Single(battle.PlayerParty.GetJoinMembers(true), c => c.CharaBattle.Param.GetStatusBuffFlags()[(int)BattleDefine.eStatus.Def] > 0);
		Assert.All(battle.EnemyParty.GetJoinMembers(true), c => Assert.Equal(c.CharaBattle.Param.FixedMaxHp(), c.CharaBattle.Param.GetHp()));
		GameServerFixture.UseCommand();
		GameServerFixture.Tap("BattleUI/m_TogetherButton/m_Button");
		GameServerFixture.RunUntil(() => battle.IsBattleFinished());
		Assert.Equal(BattleResult.eStatus.Clear, battle.QuestResult.m_Status);
	}
}
