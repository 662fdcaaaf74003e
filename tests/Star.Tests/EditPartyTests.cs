/*
 * Covers party editing as the server stores it, the recommended-party filter, the character
 * detail's stats and voice list, the quest's story-skip toggle and the town schedule's character
 * list. The schedule tests share OpenTownSchedule and TapRow, which wait until the window or list
 * is idle before returning. Each later step relies on that wait. The ROW format string, filled
 * with a row number, names a schedule slot's button, and LIST is the list window under it. -1
 * marks an empty party slot or schedule row throughout.
 */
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
		// Weapon id 1100 is the one the shop request made, and its MngID is what the party slot
		// stores.
		long blade = GameSystem.Inst.UserDataMng.UserWeaponDatas.Single(w => w.Param.WeaponID == 1100).Param.MngID;
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Edit);
		GameServerFixture.RunUntilShown("EditTopUI");

		// as the weapon list and the party screen change the party, then leaving the screen sends every party
		EditUtility.AssignPartyWeapon(0, 0, blade);
		EditUtility.RemovePartyMember(0, 2);
		done = false;
		// EditMain is looked up in the loaded scene, and its bulk send is awaited before the
		// restart.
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
		// The three names come from the name texts that aren't empty, so before filtering all
		// three slots are filled.
		Assert.Equal(new[] { "Ann", "Beth", "Cleo" }, Names());

		GameServerFixture.Tap("PartyEditUI/m_MainGroupEx/m_StandardControlPanel/m_RecommendButton");
		// The fourth filter cell button is the fourth clone counting from 1 in the "#n" form.
		GameServerFixture.RunUntilShown("FilterUI/m_CellParent/m_CellPrefab(Clone)/m_ButtonParent/m_ButtonPrefab(Clone)#3");
		GameServerFixture.Tap("FilterUI/m_CellParent/m_CellPrefab(Clone)/m_ButtonParent/m_ButtonPrefab(Clone)#3");
		GameServerFixture.Tap("FilterUI/m_DecideButton");
		// The wait ends once slot 1 is empty in the client's party data. Names then drops empty
		// texts, so a leftover name from an earlier member would show up as an extra entry.
		GameServerFixture.RunUntil(() => GameSystem.Inst.UserDataMng.UserBattlePartyDatas[0].GetMemberAt(1) == -1);
		Assert.Equal(new[] { "Beth" }, Names());
	}

	// キャラ詳細のステータス詳細は本体のパネルと同じステータス (武器, 親密度, タウンの分も) を示して閉じ, ボイス一覧の一行 (雛形は出ない) をタップするとその声が鳴る (音の代役がログに記録する).
	[Fact]
	public void TheDetailsStateDetailShowsTheMainPanelsStatusAndAVoiceOfItsListPlays()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		var started = new System.Collections.Generic.List<string>();
		// The log callback collects every message from the time it is added, so the voice check
		// below can look for one line among them.
		Application.LogCallback record = (text, trace, type) => started.Add(text);
		Application.logMessageReceived += record;
		GameSystem.Inst.GlobalUI.Open();
		Star.UI.CharaDetailPlayer.Inst.Open(GameSystem.Inst.UserDataMng.UserCharaDatas[0].Param.MngID);
		GameServerFixture.RunUntilShown("CharaDetailUI");
		// Five displays times six stats gives 30 relative paths, read once under the main panel
		// and once under the detail group.
		string[] status = new[] { "m_StatusDisplay", "m_StatusDisplayAfter", "m_StatusDisplayWeapon", "m_StatusFriendship", "m_StatusDisplayTown" }
			.SelectMany(d => new[] { "Hp", "Atk", "Mgc", "Def", "MDef", "Spd" }.Select(s => "m_CharaInfoPanel/m_InfoState/" + d + "/" + s)).ToArray();
		// The main panel's texts are copied before the detail opens, so both lists are compared in
		// the same order.
		string[] shown = status.Select(p => GameServerFixture.Find("CharaDetailUI/" + p).GetComponent<Text>().text).ToArray();
		GameServerFixture.Tap("CharaDetailUI/m_MainGroupWindowBody/m_StatusInfo/m_StateDetailButton");
		GameServerFixture.RunUntilShown("CharaDetailUI/m_StateDetailGroup/m_CharaInfoPanel");
		Assert.Equal(shown, status.Select(p => GameServerFixture.Find("CharaDetailUI/m_StateDetailGroup/" + p).GetComponent<Text>().text));
		GameServerFixture.Tap("CharaDetailUI/m_StateDetailGroup/m_CloseButton");
		GameServerFixture.RunUntil(() => !GameServerFixture.IsReady("CharaDetailUI/m_StateDetailGroup"));

		// The path without "(Clone)" is the template item, which must not be ready; the tap below
		// goes to its first clone.
		Assert.False(GameServerFixture.IsReady("CharaDetailUI/m_CharaInfoPanel/m_VoiceList/m_ScrollView/VoiceItem"));
		GameServerFixture.Tap("CharaDetailUI/m_CharaInfoPanel/m_VoiceList/m_ScrollView/m_Content/VoiceItem(Clone)");
		GameServerFixture.RunUntil(() => started.Contains("CriAtomExPlayer.Start voice_000"));
		Application.logMessageReceived -= record;
	}

	// クリア済みクエストの出発パネルでストーリースキップのトグルを切ると, その設定が保存され, パネルを開き直しても切れたまま.
	[Fact]
	public void TheStorySkipToggleTappedOffStaysOffWhenThePanelReopens()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		GameServerFixture.ClearQuest(1100010);
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Quest);
		// The reward window appears first on entering the quest scene after the cleared quest and
		// has to be closed before quest select can be used.
		GameServerFixture.RunUntilShown("RewardUI/m_MainGroup/m_CloseButton");
		GameServerFixture.Tap("RewardUI/m_MainGroup/m_CloseButton");
		GameServerFixture.RunUntilShown("QuestSelectUI");
		GameServerFixture.Call("QuestSelectUI/m_Scroll", "OnTapButton 0");
		GameServerFixture.RunUntilShown("PartyEditUI/m_MainGroupEx/m_StandardControlPanel/m_DecideButton");
		GameServerFixture.Tap("PartyEditUI/m_MainGroupEx/m_StandardControlPanel/m_DecideButton");
		GameServerFixture.RunUntilShown("QuestFriendSelectUI");
		GameServerFixture.Call("QuestFriendSelectUI", "OnClickNoFriendButtonCallBack");
		GameServerFixture.RunUntilShown(TOGGLE + "/m_OffButton");
		// The toggle starts on for a cleared quest.
		Assert.True(GameServerFixture.Find(TOGGLE).GetComponent<Star.UI.ToggleSwitch>().IsOn());

		GameServerFixture.Tap(TOGGLE + "/m_OffButton");
		// The setting is checked right after the tap with no run step, so the tap itself has to
		// change LocalSaveData.
		Assert.False(LocalSaveData.Inst.ADVSkipOnBattle);
		GameServerFixture.Tap("GameSystem/m_GlobalUI/m_MainGroup/m_BackButton");
		GameServerFixture.RunUntilShown("QuestFriendSelectUI");
		// Going back and choosing no friend again rebuilds the panel, so the last assertion reads
		// the state from the stored setting.
		GameServerFixture.Call("QuestFriendSelectUI", "OnClickNoFriendButtonCallBack");
		GameServerFixture.RunUntilShown(TOGGLE + "/m_OffButton");
		Assert.False(GameServerFixture.Find(TOGGLE).GetComponent<Star.UI.ToggleSwitch>().IsOn());
	}

	private const string TOGGLE = "PartyEditUI/m_MainGroupEx/m_QuestStartControlPanel/m_ADVSkipToggleButton";

	// 予定の枠のキャラ一覧は, ほかの枠にいるキャラを出さない: 1枠目に入れたキャラは 2枠目の一覧にいない.
	[Fact]
	public void TheScheduleListLeavesOutTheCharacterOfAnotherRow()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		var window = OpenTownSchedule();
		TapRow(window, 0);
		GameServerFixture.Tap(LIST + "/m_Scroll/m_Content/CharaItem(Clone)");
		// The wait ends when the window is idle and row 0 holds a character.
		GameServerFixture.RunUntil(() => window.IsIdle() && window.LiveCharaMngIDs[0] != -1);

		var list = TapRow(window, 1);
		var items = list.GetComponentInChildren<Star.UI.ScrollViewBase>().GetDataList();
		// Row 1's list has exactly one entry fewer than all characters, the one already in row 0.
		Assert.Equal(GameSystem.Inst.UserDataMng.UserCharaDatas.Count - 1, items.Count);
		Assert.DoesNotContain(items, d => ((Star.UI.CharaList.CharaListScrollItemData)d).m_CharaMngID == window.LiveCharaMngIDs[0]);
	}

	// 埋まった予定の枠に一覧の最後のキャラ (スクロールして出す) を選ぶと入れ替えの確認が出る: 取消は何も変えず, 決定でその枠に入り, 次の起動でもそのまま.
	[Fact]
	public void APickForAFilledScheduleRowSwapsTheTwo()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		// the tutorial draw kept makes the field party of four and leaves more characters than the list shows at once
		GameSystem.Inst.TutorialMng.SetTutoarialSeq(eTutorialSeq.ADVGachaPrevPlayed_NextIsGachaPlay);
		bool done = false;
		// The callbacks are nested, so done is set only after the get-all, the draw and the party
		// set have all answered in that order.
		GameSystem.Inst.Gacha.Request_GachaGetAll((w, r) => GameSystem.Inst.Gacha.Request_GachaPlay(1, GachaDefine.ePlayType.Gem10, (r2, m) => GameSystem.Inst.TutorialMng.Request_TutorialPartySet(() => done = true)));
		GameServerFixture.RunUntil(() => done);
		var window = OpenTownSchedule();
		var swap = window.GetComponentInChildren<Star.UI.Schedule.ScheduleCharaSwapGroup>(true);
		long first = window.LiveCharaMngIDs[0];
		var list = TapRow(window, 0);
		GameServerFixture.Tap(LIST + "/m_Scroll/m_Content/CharaItem(Clone)");
		// The first list item goes to the already filled row 0, which opens the swap confirmation
		// instead of assigning it directly.
		GameServerFixture.RunUntil(() => swap.IsIdle());
		GameServerFixture.Tap("TownUI/m_ScheduleWindow/m_SwapGroup/m_CancelButton");
		// Cancel must close the swap group and give back an idle list with row 0 unchanged.
		GameServerFixture.RunUntil(() => !swap.IsOpen() && list.IsIdle());
		Assert.Equal(first, window.LiveCharaMngIDs[0]);

		// The data list's last entry is read before scrolling. The tap after the scroll is
		// expected to hit that entry, which the wait on row 0's id confirms.
		var last = (Star.UI.CharaList.CharaListScrollItemData)list.GetComponentInChildren<Star.UI.ScrollViewBase>().GetDataList().Last();
		// The index passed is the count of all characters, which is beyond the end of this list:
		// it holds one entry fewer.
		GameServerFixture.Call(LIST + "/m_Scroll", "SetScrollValueFromIdx " + GameSystem.Inst.UserDataMng.UserCharaDatas.Count);
		GameServerFixture.Tap(LIST + "/m_Scroll/m_Content/CharaItem(Clone)");
		GameServerFixture.RunUntil(() => swap.IsIdle());
		GameServerFixture.Tap("TownUI/m_ScheduleWindow/m_SwapGroup/m_DecideButton");
		GameServerFixture.RunUntil(() => window.IsIdle() && window.LiveCharaMngIDs[0] == last.m_CharaMngID);

		GameServerFixture.LogInAgain(EngineLoop.DataFolder);
		// After restarting, the server's field room order must have the picked character first.
		Assert.Equal(last.m_CharaMngID, GameSystem.Inst.UserDataMng.UserFieldChara.GetRoomInCharaManageID()[0]);
	}

	// 予定のキャラ一覧が開いている間は予定の枠が隠れて押せず, 戻るボタンで一覧が閉じて予定の画面に戻り, そこから枠を押すとまた選べる.
	[Fact]
	public void BackFromTheScheduleListReturnsToTheScheduleWindow()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		var window = OpenTownSchedule();
		var list = TapRow(window, 0);
		// While the list is open, row 1's button isn't ready, so Find throws ArgumentException.
		Assert.Throws<System.ArgumentException>(() => GameServerFixture.Find(string.Format(ROW, 1)));

		GameServerFixture.Tap(BACK);
		GameServerFixture.RunUntil(() => window.IsIdle());
		Assert.False(list.IsOpen());
		TapRow(window, 0);
		GameServerFixture.Tap(LIST + "/m_Scroll/m_Content/CharaItem(Clone)");
		// Tapping a row and picking still works after going back, so the window is usable again.
		GameServerFixture.RunUntil(() => window.IsIdle() && window.LiveCharaMngIDs[0] != -1);
	}

	private const string ROW = "TownUI/m_ScheduleWindow/m_CharaCloner{0}/m_Prefab(Clone)/m_Button", LIST = "TownUI/m_ScheduleWindow/m_CharaListWindow";
	private const string BACK = "GameSystem/m_GlobalUI/m_MainGroup/m_BackButton";

	/// <summary>町に入り, 予定の画面を開いて操作できるまで待つ.</summary>
	private static Star.UI.Schedule.ScheduleWindow OpenTownSchedule()
	{
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Town);
		// the day's log-in bonus shows over the town: its skip, tapped until the town starts with the global back button
		GameServerFixture.RunUntil(() => GameServerFixture.IsReady(BACK) || GameServerFixture.IsReady("LoginBonusUI/m_SkipButton") && Tapped("LoginBonusUI/m_SkipButton"));
		// The window may still be inactive, so inactive children are included in the search.
		var window = GameServerFixture.Find("TownUI").GetComponentInChildren<Star.UI.Schedule.ScheduleWindow>(true);
		GameServerFixture.Tap("TownUI/m_ScheduleButton");
		GameServerFixture.RunUntil(() => window.IsIdle());
		return window;
	}

	/// <summary>予定の画面の枠を押し, キャラ一覧が操作できるまで待つ.</summary>
	private static Star.UI.CharaList.CharaListWindow TapRow(Star.UI.Schedule.ScheduleWindow window, int row)
	{
		// The list window is fetched including inactive children, since it opens only after the
		// tap.
		var list = window.GetComponentInChildren<Star.UI.CharaList.CharaListWindow>(true);
		GameServerFixture.Tap(string.Format(ROW, row));
		GameServerFixture.RunUntil(() => list.IsIdle());
		return list;
	}

	/// <summary>
	/// Its false result lets a tap sit inside a wait condition without ending the wait.
	/// </summary>
	private static bool Tapped(string path)
	{
		GameServerFixture.Tap(path);
		return false;
	}

	private static string[] Names()
	{
		// Only name texts that aren't empty count, so empty slots add nothing and the result lists
		// filled slots in order.
		return GameServerFixture.Find("PartyEditUI/m_MainGroupEx/m_Scroll/m_Content").GetComponentsInChildren<Text>()
			.Where(t => t.name == "m_NameText" && !string.IsNullOrEmpty(t.text)).Select(t => t.text).ToArray();
	}
}
