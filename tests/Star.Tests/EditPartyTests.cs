using System.Linq;
using Star;
using UnityEngine;
using UnityEngine.UI;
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

	// おすすめ編成を魔法使いで絞ると Beth だけが残り, 空いた枠には前のメンバーの名前が残らない (開いたときの空き枠と同じ).
	[Fact]
	public void TheRecommendedMagicianPartyShowsItsEmptiedSlotsEmpty()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Edit);
		GameServerFixture.RunUntilShown("EditTopUI");
		GameServerFixture.Call("EditTopUI", "OnClickButtonCallBack 0");
		GameServerFixture.RunUntilShown("PartyEditUI/m_MainGroupEx/m_StandardControlPanel/m_RecommendButton");
		Assert.Equal(new[] { "Ann", "Beth", "Cleo" }, Names());

		GameServerFixture.Tap("PartyEditUI/m_MainGroupEx/m_StandardControlPanel/m_RecommendButton");
		GameServerFixture.RunUntilShown("FilterUI/m_CellParent/m_CellPrefab(Clone)/m_ButtonParent/m_ButtonPrefab(Clone)#3");
		GameServerFixture.Tap("FilterUI/m_CellParent/m_CellPrefab(Clone)/m_ButtonParent/m_ButtonPrefab(Clone)#3");
		GameServerFixture.Tap("FilterUI/m_DecideButton");
		GameServerFixture.RunUntil(() => GameSystem.Inst.UserDataMng.UserBattlePartyDatas[0].GetMemberAt(1) == -1);
		Assert.Equal(new[] { "Beth" }, Names());
	}

	// 予定の枠のキャラ一覧は, ほかの枠にいるキャラを出さない: 1枠目に入れたキャラは 2枠目の一覧にいない.
	[Fact]
	public void TheScheduleListLeavesOutTheCharacterOfAnotherRow()
	{
		const string ROW = "TownUI/m_ScheduleWindow/m_CharaCloner{0}/m_Prefab(Clone)/m_Button", LIST = "TownUI/m_ScheduleWindow/m_CharaListWindow";
		GameServerFixture.SignUpAndLogIn("Alice");
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Town);
		GameServerFixture.RunUntil(() => Object.FindObjectOfType<Star.UI.LoginBonus.LoginBonusUI>() != null);
		// the day's log-in bonus shows over the town: its skip, tapped until it closes
		GameServerFixture.RunUntil(() => !GameServerFixture.IsReady("LoginBonusUI/m_SkipButton") || Tapped("LoginBonusUI/m_SkipButton"));
		var window = GameServerFixture.Find("TownUI/m_ScheduleWindow").GetComponent<Star.UI.Schedule.ScheduleWindow>();
		var list = window.GetComponentInChildren<Star.UI.CharaList.CharaListWindow>(true);
		GameServerFixture.Tap("TownUI/m_ScheduleButton");
		GameServerFixture.RunUntil(() => window.IsIdle());
		GameServerFixture.Tap(string.Format(ROW, 0));
		GameServerFixture.RunUntil(() => list.IsIdle());
		GameServerFixture.Tap(LIST + "/m_Scroll/m_Content/CharaItem(Clone)");
		GameServerFixture.RunUntil(() => window.IsIdle() && window.LiveCharaMngIDs[0] != -1);

		GameServerFixture.Tap(string.Format(ROW, 1));
		GameServerFixture.RunUntil(() => list.IsIdle());
		var items = list.GetComponentInChildren<Star.UI.ScrollViewBase>().GetDataList();
		Assert.Equal(GameSystem.Inst.UserDataMng.UserCharaDatas.Count - 1, items.Count);
		Assert.DoesNotContain(items, d => ((Star.UI.CharaList.CharaListScrollItemData)d).m_CharaMngID == window.LiveCharaMngIDs[0]);
	}

	private static bool Tapped(string path)
	{
		GameServerFixture.Tap(path);
		return false;
	}

	private static string[] Names()
	{
		return GameServerFixture.Find("PartyEditUI/m_MainGroupEx/m_Scroll/m_Content").GetComponentsInChildren<Text>()
			.Where(t => t.name == "m_NameText" && !string.IsNullOrEmpty(t.text)).Select(t => t.text).ToArray();
	}
}
