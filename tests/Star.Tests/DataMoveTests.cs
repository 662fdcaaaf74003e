using Galvitia;
using Star;
using UnityEngine;
using UnityEngine.SceneManagement;
using WWWTypes;
using Xunit;

public class DataMoveTests
{
	[Fact]
	public void TheMoveCodeAndPasswordBringThePlayerBackOnANewDevice()
	{
		var alice = GameServerFixture.SignUpAndLogIn("Alice");
		LoginManager mng = GameSystem.Inst.LoginManager;

		// Alice's move page: her password gets a move code from the server.
		bool got = false;
		mng.Request_PlayerMoveGet("secret1", e => got = true);
		GameServerFixture.RunUntil(() => got);
		string code = mng.MoveCode;

		// A new device at the title: a wrong password is refused, the right one takes Alice over.
		AccessSaveData.Inst.Reset();
		string message = null;
		bool answered = false;
		mng.Request_PlayerMoveSet(code, "wrong", m => { message = m; answered = true; });
		GameServerFixture.RunUntil(() => answered);
		Assert.Equal(ResultCode.PLAYER_NOT_FOUND.ToMessageString(), message);
		Assert.True(APIUtility.IsNeedSignup());
		answered = false;
		mng.Request_PlayerMoveSet(code, "secret1", m => { message = m; answered = true; });
		GameServerFixture.RunUntil(() => answered);
		Assert.Null(message);

		// The device's saved account now logs in as Alice, with her characters and items.
		bool done = false;
		Assert.True(mng.Request_Login(null, (p, r) => done = true));
		GameServerFixture.RunUntil(() => done);
		UserDataManager user = GameSystem.Inst.UserDataMng;
		Assert.Equal(alice.playerId, user.UserData.ID);
		Assert.Equal("Alice", user.UserData.Name);
		Assert.NotEmpty(user.UserCharaDatas);
		Assert.NotEmpty(user.UserItemDatas);
	}

	[Fact]
	public void TheQuestBuildingOpensAfterTheTitleIsBuiltAgain()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		// the title again, as the take-over's notice and the menu's Title button lead there, over the GameSystem that stays
		Scene title = SceneManager.GetActiveScene();
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Title);
		GameServerFixture.RunUntil(() => !SceneManager.GetActiveScene().Equals(title));
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Quest);
		GameServerFixture.RunUntilShown("QuestSelectUI");
	}

	[Fact]
	public void TheTitlesMoveFormShowsOnlyOnceChosenAndItsCancelHidesIt()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		GameServerFixture.LogInAgain(EngineLoop.DataFolder, "Title");
		GameServerFixture.RunUntilShown("TitleMain/m_UI/m_MainGroup/DataInheritanceButton");
		GameServerFixture.Tap("TitleMain/m_UI/m_MainGroup/DataInheritanceButton");
		GameServerFixture.RunUntilShown(CHOICE);
		GameObject form = GameServerFixture.Find(GROUP + "/m_DataInheritenceWindow").transform.Find("Content").gameObject;
		Assert.False(form.activeInHierarchy);

		// the choice takes taps once the choices have come in
		GameServerFixture.RunUntil(() =>
		{
			GameServerFixture.Tap(CHOICE);
			return form.activeInHierarchy;
		});
		GameServerFixture.RunUntilShown(GROUP + "/m_DataInheritenceWindow/Content/CancelButtonCloner/Button(Clone)");
		GameServerFixture.Tap(GROUP + "/m_DataInheritenceWindow/Content/CancelButtonCloner/Button(Clone)");
		GameServerFixture.RunUntilShown(CHOICE);
		Assert.False(form.activeInHierarchy);
	}

	private const string GROUP = "TitleMain/m_UI/m_DataInheritanceWindowGroup";
	private const string CHOICE = GROUP + "/m_DataInheritenceSelectWindow/Body/IDAndPasswordButton";
}
