/*
 * Checks that a master orb picked on the orb page is kept by the server: receiving every sign-up
 * present first gives the player a second orb to pick, and a fresh log-in from the saved folder
 * reads the equipped orb back.
 */
using Star;
using UnityEngine;
using Xunit;

public class EditMasterOrbTests
{
	private const string ORB_ITEM = "MasterEquipUI/m_HaveScroll/m_Content/m_HaveOrbItem(Clone)";

	// マスターオーブ: 登録記念の2つめのオーブを付け替えて戻るボタンで抜けると送られ, 次の起動でもそれを付けている.
	[Fact]
	public void TheOrbPickedOnTheOrbPageIsEquippedAtTheNextStart()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		// The folder is taken right after sign-in so that LogInAgain starts again as this same
		// user.
		string save = EngineLoop.DataFolder;
		PresentManager presents = GameSystem.Inst.PresentMng;
		bool done = false;
		presents.Request_GetPresentList(e => done = true);
		GameServerFixture.RunUntil(() => done);
		done = false;
		// All present ids go in one request, the same way "receive all" sends them.
		presents.Request_Get(presents.GetPresentList().ConvertAll(p => p.m_MngID), e => done = true);
		GameServerFixture.RunUntil(() => done);
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Edit);
		GameServerFixture.RunUntilShown("EditTopUI");

		GameServerFixture.Call("EditTopUI", "OnClickButtonCallBack 2");
		GameServerFixture.RunUntilShown(ORB_ITEM + "#2");
		GameServerFixture.Tap(ORB_ITEM + "#2");
		GameServerFixture.Tap("GameSystem/m_GlobalUI/m_MainGroup/m_BackButton");
		GameServerFixture.RunUntilShown("EditTopUI");

		GameServerFixture.LogInAgain(save);
		Assert.Equal(2, GameSystem.Inst.UserDataMng.GetEquipUserMasterOrbData().OrbID);
	}
}
