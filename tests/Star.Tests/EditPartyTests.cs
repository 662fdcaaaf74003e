using System.Linq;
using Star;
using UnityEngine;
using Xunit;

public class EditPartyTests
{
	// パーティ編成: 店で作った武器を1枠目に付け, 3枠目を空けて編成シーンの一括更新で送ると, 次の起動でそのパーティが返る.
	[Fact]
	public void EditedPartyWithTheMadeWeaponComesBackAtTheNextStart()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		string save = EngineLoop.DataFolder;
		bool done = false;
		GameSystem.Inst.ShopMng.Request_WeaponMake(1, (p, r) => done = true);
		GameServerFixture.RunUntil(() => done);
		long blade = GameSystem.Inst.UserDataMng.UserWeaponDatas.Single(w => w.Param.WeaponID == 1100).Param.MngID;
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Edit);
		GameServerFixture.RunUntilShown("EditTopUI");

		// as the weapon list and the party screen change the party, then leaving the screen sends every party
		EditUtility.AssignPartyWeapon(0, 0, blade);
		EditUtility.RemovePartyMember(0, 2);
		done = false;
		Object.FindObjectOfType<EditMain>().Request_BattlePartySetAll(() => done = true);
		GameServerFixture.RunUntil(() => done);

		GameServerFixture.LogInAgain(save);
		UserBattlePartyData party = GameSystem.Inst.UserDataMng.UserBattlePartyDatas[0];
		Assert.Equal(blade, party.GetWeaponAt(0));
		Assert.Equal(-1L, party.GetMemberAt(2));
	}
}
