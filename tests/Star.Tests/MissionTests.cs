using System;
using System.Linq;
using Galvitia;
using Xunit;

public class MissionTests
{
	private static T Send<T>(Func<MeigewwwParam.Callback, MeigewwwParam> request, Func<MeigewwwParam, T> read) where T : class
	{
		T reply = null;
		bool done = false;
		NetworkQueueManager.Request(request(p => { reply = read(p); done = true; }));
		GameServerFixture.RunUntil(() => done);
		return reply;
	}

	[Fact]
	public void ACompletedMissionIsStoredAndItsRewardGoesToThePresentBox()
	{
		UnityEngine.EngineLoop.Reset();
		GameServerFixture.Start();
		string uuid = Guid.NewGuid().ToString();
		var signup = Send(cb => PlayerRequest.Signup(uuid, 1, "Alice", 0, cb), p => PlayerResponse.Signup(p));
		var login = Send(cb => PlayerRequest.Login(uuid, signup.accessToken, 1, "1.0.3", cb), p => PlayerResponse.Login(p));
		NetworkQueueManager.SetSessionId(login.sessionId);

		var logs = Send(cb => MISSIONRequest.GetAll(cb), p => MISSIONResponse.GetAll(p)).missionLogs;
		var done = Send(cb => MISSIONRequest.Complete(logs[0].managedMissionId, cb), p => MISSIONResponse.Complete(p));

		Assert.Equal(3, done.presents.Length);
		Assert.Equal(1000, done.presents.Last().amount);
		Assert.Equal(3, Send(cb => MISSIONRequest.GetAll(cb), p => MISSIONResponse.GetAll(p)).missionLogs.Single(l => l.managedMissionId == logs[0].managedMissionId).state);
	}
}
