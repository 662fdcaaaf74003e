using Star;
using UnityEngine;
using Xunit;

public class BattleDebugTests
{
	[Fact]
	public void TheStartedQuestAndItsPartyComeBackAtLogInForTheDebugBattle()
	{
		GameServerFixture.SignUpAndLogIn("Debugger");
		string save = EngineLoop.DataFolder;
		long partyMngID = GameSystem.Inst.UserDataMng.UserBattlePartyDatas[0].MngID;
		QuestDefine.eReturnLogAdd? added = null;
		GameSystem.Inst.QuestMng.Request_QuestLogAdd(false, 1100020, -1, partyMngID, -1, (r, message) => added = r);
		GameServerFixture.RunUntil(() => added != null);
		long recvID = GameSystem.Inst.QuestMng.WorkRecvID;

		// the BattleDebug scene with the same save: its log-in hands the open quest to QuestManager, and its main state wakes the battle on it
		GameServerFixture.LogInAgain(save, "BattleDebug");
		BattleSystem battle = Object.FindObjectOfType<BattleSystem>();
		GameServerFixture.RunUntil(() => battle.PlayerParty != null);

		Assert.Equal(1100020, battle.BSD.QuestID);
		Assert.Equal(recvID, battle.BSD.RecvID);
		Assert.Equal(partyMngID, battle.BSD.PtyMngID);
	}
}
