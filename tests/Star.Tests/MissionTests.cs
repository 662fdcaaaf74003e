using System.Linq;
using Star;
using Xunit;

public class MissionTests
{
	private static IMissionUIData[] Missions()
	{
		return new[] { eMissionCategory.Day, eMissionCategory.Week, eMissionCategory.Unlock, eMissionCategory.Event }
			.SelectMany(c => GameSystem.Inst.MissionMng.GetCategoryToMissionUIData(c).m_Table).ToArray();
	}

	[Fact]
	public void ACompletedMissionIsStoredAndItsRewardGoesToThePresentBox()
	{
		GameServerFixture.SignUpAndLogIn("Alice");

		// the mission list's check marks the log-in mission completed (PreComp), then its complete button claims it
		GameServerFixture.RunUntil(() => Missions().Any(m => m.m_State == eMissionState.PreComp));
		long id = Missions().First(m => m.m_State == eMissionState.PreComp).m_ManageID;
		MissionManager.CompleteMission(id);
		GameServerFixture.RunUntil(() => GameSystem.Inst.UserDataMng.NoticePresentCount == 4);

		Assert.Equal(4, GameSystem.Inst.UserDataMng.NoticePresentCount);
		GameServerFixture.RunUntil(() => Missions().Single(m => m.m_ManageID == id).m_State == eMissionState.Comp);
		Assert.Equal(eMissionState.Comp, Missions().Single(m => m.m_ManageID == id).m_State);
	}
}
