using Star;
using Xunit;

public class BattleDebugTests
{
	[Fact]
	public void TheStartedQuestAndItsPartyComeBackAtLogInForTheDebugBattle()
	{
		GameServerFixture.SignUpAndLogIn("Debugger");
		long partyMngID = GameServerFixture.Send(cb => PlayerRequest.Getall(cb), p => PlayerResponse.Getall(p)).managedBattleParties[0].managedBattlePartyId;

		// the save data as QuestManager.Request_QuestLogAdd sends it when a quest starts
		BattleSystemData bsd = new BattleSystemData();
		bsd.Ver = "1.0.3";
		bsd.QuestID = 1100020;
		bsd.PtyMngID = partyMngID;
		var add = GameServerFixture.Send(cb => PlayerRequest.Questlogadd(1, 1100020, partyMngID, -1, BattleUtility.BSDToSaveResponse(bsd), cb), p => PlayerResponse.Questlogadd(p));

		// the BattleDebug scene's log-in hands these to QuestManager, and BattleSystem.SystemAwake reads them
		var all = GameServerFixture.Send(cb => PlayerRequest.Getall(cb), p => PlayerResponse.Getall(p));
		Assert.Equal(add.orderReceiveId, all.orderReceiveId);
		Assert.Equal(1100020, BattleUtility.GetQuestIDFromSaveResponse(all.questData));
		Assert.Equal(partyMngID, BattleUtility.SaveResponseToBSD(all.questData).PtyMngID);
	}
}
