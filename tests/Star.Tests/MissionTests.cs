using System;
using System.Linq;
using Galvitia;
using Xunit;

public class MissionTests
{
	[Fact]
	public void ACompletedMissionIsStoredAndItsRewardGoesToThePresentBox()
	{
		GameServerFixture.SignUpAndLogIn("Alice");

		var logs = GameServerFixture.Send(cb => MISSIONRequest.GetAll(cb), p => MISSIONResponse.GetAll(p)).missionLogs;
		var done = GameServerFixture.Send(cb => MISSIONRequest.Complete(logs[0].managedMissionId, cb), p => MISSIONResponse.Complete(p));

		Assert.Equal(3, done.presents.Length);
		Assert.Equal(1000, done.presents.Last().amount);
		Assert.Equal(3, GameServerFixture.Send(cb => MISSIONRequest.GetAll(cb), p => MISSIONResponse.GetAll(p)).missionLogs.Single(l => l.managedMissionId == logs[0].managedMissionId).state);
	}
}
