using System;
using Galvitia;
using UnityEngine;
using Xunit;

public class RoomScheduleTests
{
	[Fact]
	public void ChangedScheduleOfARoomMemberIsWhatTheServerHandsBack()
	{
		PlayerResponseTypes.Signup signup = GameServerFixture.SignUpAndLogIn("Rin");

		var member = new WWWTypes.PlayerFieldPartyMember { managedCharacterId = 1, characterId = 1000000, roomId = 1, scheduleId = 1, scheduleTable = "1,0,60" };
		FieldPartyMemberResponseTypes.AddAll added = GameServerFixture.Send(cb => FieldPartyMemberRequest.AddAll(new[] { member }, cb), p => FieldPartyMemberResponse.AddAll(p));
		long id = added.managedPartyMemberIds[0];

		var change = new WWWTypes.ChangeScheduleMember { managedPartyMemberId = id, managedCharacterId = 1, characterId = 1000000, roomId = 1, scheduleId = 2, scheduleTable = "2,0,120" };
		GameServerFixture.Send(cb => FieldPartyMemberRequest.ChangescheduleAll(new[] { change }, cb), p => FieldPartyMemberResponse.ChangescheduleAll(p));

		FieldPartyMemberResponseTypes.GetAll all = GameServerFixture.Send(cb => FieldPartyMemberRequest.GetAll(signup.playerId, cb), p => FieldPartyMemberResponse.GetAll(p));
		WWWTypes.PlayerFieldPartyMember stored = Array.Find(all.fieldPartyMembers, m => m.managedPartyMemberId == id);
		Assert.Equal(2, stored.scheduleId);
		Assert.Equal("2,0,120", stored.scheduleTable);
	}
}
