using System.Collections.Generic;
using Star;
using UnityEngine;
using Xunit;

public class FriendTests
{
	[Fact]
	public void AcceptedRequestPutsTheFriendsSupportInTheQuestFriendList()
	{
		GameServerFixture.SignUpAndLogIn("Bob");
		string bobSave = EngineLoop.DataFolder;
		string bobCode = GameSystem.Inst.UserDataMng.UserData.MyCode;
		GameServerFixture.SignUpAndLogIn("Alice");
		string aliceSave = EngineLoop.DataFolder;

		// Alice finds Bob by his code and sends him a request.
		FriendManager aliceFriends = GameSystem.Inst.FriendMng;
		bool done = false;
		aliceFriends.Request_Search(bobCode, e => done = true);
		GameServerFixture.RunUntil(() => done);
		long bobID = aliceFriends.SearchedFriendData.m_ID;
		done = false;
		aliceFriends.Request_Propose(bobID, e => done = true);
		GameServerFixture.RunUntil(() => done);
		Assert.Equal(FriendDefine.eType.SelfPropose, aliceFriends.SearchedFriendData.m_Type);

		// Bob, at his next start, sees it as a request from the other side (his pending tab) and accepts it.
		GameServerFixture.LogInAgain(bobSave);
		FriendManager bobFriends = GameSystem.Inst.FriendMng;
		done = false;
		bobFriends.Request_GetAll(FriendDefine.eGetAllType.Friend, e => done = true);
		GameServerFixture.RunUntil(() => done);
		FriendManager.FriendData request = bobFriends.GetFriendDataAt(0);
		Assert.Equal(FriendDefine.eType.OpponentPropose, request.m_Type);
		done = false;
		bobFriends.Request_Accept(request.m_MngFriendID, e => done = true);
		GameServerFixture.RunUntil(() => done);
		Assert.Equal(FriendDefine.eType.Friend, request.m_Type);

		// Alice's quest friend select lists Bob as a friend with his support character.
		GameServerFixture.LogInAgain(aliceSave);
		aliceFriends = GameSystem.Inst.FriendMng;
		done = false;
		aliceFriends.Request_GetAll(FriendDefine.eGetAllType.Both, e => done = true);
		GameServerFixture.RunUntil(() => done);
		var friends = new List<FriendManager.FriendData>();
		var supports = new List<UserSupportData>();
		Assert.True(aliceFriends.FilterFriendList(eTitleType.None, -1, ref friends, ref supports));
		int i = friends.FindIndex(f => f.m_ID == bobID);
		Assert.Equal(FriendDefine.eType.Friend, friends[i].m_Type);
		Assert.Equal("Bob", friends[i].m_Name);
		Assert.Equal(friends[i].m_LeaderCharaData, supports[i]);
		Assert.True(supports[i].CharaID > 0);

		// The friend page's support button shows Bob's support party; the back button closes it.
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Menu);
		GameServerFixture.RunUntilShown("MenuTopUI");
		GameServerFixture.Call("MenuTopUI", "OnClickButtonCallBack 2");
		GameServerFixture.RunUntilShown("MenuFriendUI/m_ListView/m_Content/FriendItem(Clone)");
		GameServerFixture.Call("MenuFriendUI/m_ListView/m_Content/FriendItem(Clone)", "OnCallbackButton 1");
		const string NAME = "SupportEditUI/m_MainGroupEx/m_Scroll/m_Content/m_PartyPanel(Clone)/m_CharaPanelParent/m_CharaPanel(Clone)/m_CharaInfo/m_InfoTitle/m_NameText";
		GameServerFixture.RunUntilShown(NAME);
		Assert.Equal(GameSystem.Inst.DbMng.CharaListDB.GetParam(supports[i].CharaID).m_Name, GameServerFixture.Find(NAME).GetComponent<UnityEngine.UI.Text>().text);
		// a support character not yet limit-broken: level 1 of its starting cap, as the friend's own list shows it
		Assert.Equal("Lv1/" + GameSystem.Inst.DbMng.CharaListDB.GetParam(supports[i].CharaID).m_InitLimitLv, GameServerFixture.Find(NAME.Replace("m_InfoTitle/m_NameText", "m_InfoState/m_LevelInfo/m_LevelText")).GetComponent<UnityEngine.UI.Text>().text);
		GameServerFixture.Tap("GameSystem/m_GlobalUI/m_MainGroup/m_BackButton");
		GameServerFixture.RunUntil(() => Object.FindObjectOfType<Star.UI.Edit.SupportEditUI>() == null);
	}
}
