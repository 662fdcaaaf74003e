using System;
using System.Collections.Generic;
using Galvitia;
using Star;
using UnityEngine;
using Xunit;

public class FriendTests
{
	private static string LogIn(string name, out string myCode)
	{
		string uuid = Guid.NewGuid().ToString();
		var signup = GameServerFixture.Send(cb => PlayerRequest.Signup(uuid, 1, name, 0, cb), p => PlayerResponse.Signup(p));
		var login = GameServerFixture.Send(cb => PlayerRequest.Login(uuid, signup.accessToken, 1, "1.0.3", cb), p => PlayerResponse.Login(p));
		NetworkQueueManager.SetSessionId(login.sessionId);
		myCode = GameServerFixture.Send(cb => PlayerRequest.Getall(cb), p => PlayerResponse.Getall(p)).player.myCode;
		return login.sessionId;
	}

	[Fact]
	public void AcceptedRequestPutsTheFriendsSupportInTheQuestFriendList()
	{
		EngineLoop.Reset();
		GameServerFixture.Start();
		// A GameSystem woken in the title scene logs no one in by itself, so the sessions below are the players'.
		EngineLoop.RegisterScene("Title", () => new GameObject("GameSystem").AddComponent<GameSystem>());
		EngineLoop.LoadFirstScene("Title");
		EngineLoop.Step(2);
		string bobSession = LogIn("Bob", out string bobCode);
		string aliceSession = LogIn("Alice", out _);

		// Alice finds Bob by his code and sends him a request.
		var found = GameServerFixture.Send(cb => FriendRequest.Search(bobCode, cb), p => FriendResponse.Search(p));
		GameServerFixture.Send(cb => FriendRequest.Propose(found.friend.playerId, cb), p => FriendResponse.Propose(p));

		// Bob sees it as a request from the other side (his pending tab) and accepts it.
		NetworkQueueManager.SetSessionId(bobSession);
		FriendManager bobFriends = new FriendManager();
		bool done = false;
		bobFriends.Request_GetAll(FriendDefine.eGetAllType.Friend, e => done = true);
		GameServerFixture.RunUntil(() => done);
		FriendManager.FriendData request = bobFriends.GetFriendDataAt(0);
		Assert.Equal(FriendDefine.eType.OpponentPropose, request.m_Type);
		done = false;
		bobFriends.Request_Accept(request.m_MngFriendID, e => done = true);
		GameServerFixture.RunUntil(() => done);
		Assert.Equal(FriendDefine.eType.Friend, request.m_Type);

		// Alice's quest friend select lists Bob as a friend with his support character.
		NetworkQueueManager.SetSessionId(aliceSession);
		FriendManager aliceFriends = new FriendManager();
		done = false;
		aliceFriends.Request_GetAll(FriendDefine.eGetAllType.Both, e => done = true);
		GameServerFixture.RunUntil(() => done);
		var friends = new List<FriendManager.FriendData>();
		var supports = new List<UserSupportData>();
		Assert.True(aliceFriends.FilterFriendList(eTitleType.None, -1, ref friends, ref supports));
		int i = friends.FindIndex(f => f.m_ID == found.friend.playerId);
		Assert.Equal(FriendDefine.eType.Friend, friends[i].m_Type);
		Assert.Equal("Bob", friends[i].m_Name);
		Assert.Equal(friends[i].m_LeaderCharaData, supports[i]);
		Assert.True(supports[i].CharaID > 0);
	}
}
