using System;
using Galvitia;
using UnityEngine;
using Xunit;

public class RoomScheduleTests
{
	private static T Send<T>(Func<MeigewwwParam.Callback, MeigewwwParam> request, Func<MeigewwwParam, T> response) where T : class
	{
		T res = null;
		NetworkQueueManager.Request(request(p => res = response(p)));
		GameServerFixture.RunUntil(() => res != null);
		Assert.NotNull(res);
		return res;
	}

	[Fact]
	public void ChangedScheduleOfARoomMemberIsWhatTheServerHandsBack()
	{
		EngineLoop.Reset();
		GameServerFixture.Start();
		string uuid = Guid.NewGuid().ToString();
		PlayerResponseTypes.Signup signup = Send(cb => PlayerRequest.Signup(uuid, 1, "Rin", 0, cb), p => PlayerResponse.Signup(p));
		PlayerResponseTypes.Login login = Send(cb => PlayerRequest.Login(uuid, signup.accessToken, 1, "1.0.3", cb), p => PlayerResponse.Login(p));
		NetworkQueueManager.SetSessionId(login.sessionId);

		var member = new WWWTypes.PlayerFieldPartyMember { managedCharacterId = 1, characterId = 1000000, roomId = 1, scheduleId = 1, scheduleTable = "1,0,60" };
		FieldPartyMemberResponseTypes.AddAll added = Send(cb => FieldPartyMemberRequest.AddAll(new[] { member }, cb), p => FieldPartyMemberResponse.AddAll(p));
		long id = added.managedPartyMemberIds[0];

		var change = new WWWTypes.ChangeScheduleMember { managedPartyMemberId = id, managedCharacterId = 1, characterId = 1000000, roomId = 1, scheduleId = 2, scheduleTable = "2,0,120" };
		Send(cb => FieldPartyMemberRequest.ChangescheduleAll(new[] { change }, cb), p => FieldPartyMemberResponse.ChangescheduleAll(p));

		FieldPartyMemberResponseTypes.GetAll all = Send(cb => FieldPartyMemberRequest.GetAll(signup.playerId, cb), p => FieldPartyMemberResponse.GetAll(p));
		WWWTypes.PlayerFieldPartyMember stored = Array.Find(all.fieldPartyMembers, m => m.managedPartyMemberId == id);
		Assert.Equal(2, stored.scheduleId);
		Assert.Equal("2,0,120", stored.scheduleTable);
	}
}
