/*
 * Checks the present box's filter and the support select's sort through their overlay windows.
 * FILTER_BUTTON and SORT_BUTTON name the option buttons, picked with the "#n" suffix counting from
 * 1. The sort test sets up a friendship between two accounts. It moves between their saved folders
 * with LogInAgain, so that Alice's support list holds Bob's Cleo. SupportHps reads the list in its
 * current order.
 */
using System.Collections.Generic;
using System.Linq;
using Star;
using Star.UI;
using UnityEngine;
using Xunit;

public class FilterSortTests
{
	private const string FILTER_BUTTON = "FilterUI/m_CellParent/m_CellPrefab(Clone)/m_ButtonParent/m_ButtonPrefab(Clone)";
	private const string SORT_BUTTON = "SortUI/m_CellParent/m_CellPrefab(Clone)/m_ButtonParent/m_ButtonPrefab(Clone)";

	// プレゼント箱の絞り込みで「ゴールド」を選ぶと, 登録記念のゴールドだけが残り, ジェムとオーブは外れる.
	[Fact]
	public void ThePresentBoxFilteredToGoldListsOnlyTheGold()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		bool done = false;
		// The tutorial is finished before the present scene is opened.
		GameSystem.Inst.TutorialMng.Request_TutorialFinish(() => done = true);
		GameServerFixture.RunUntil(() => done);
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Present);
		GameServerFixture.RunUntilShown("PresentUI/m_PresentWindow/m_NormalObj/m_FilterButton");
		ScrollViewBase list = GameServerFixture.Find("PresentUI/m_PresentWindow/m_Scroll").GetComponent<ScrollViewBase>();
		// The list must first show all three sign-up presents, so the later count really comes
		// from the filter.
		GameServerFixture.RunUntil(() => list.GetDataList().Count == 3);

		GameServerFixture.Tap("PresentUI/m_PresentWindow/m_NormalObj/m_FilterButton");
		GameServerFixture.RunUntilShown(FILTER_BUTTON + "#5");
		GameServerFixture.Tap(FILTER_BUTTON + "#5");
		GameServerFixture.Tap("FilterUI/m_DecideButton");
		GameServerFixture.RunUntil(() => list.GetDataList().Count == 1);
		Assert.Equal(ePresentType.Gold, ((Star.UI.Present.PresentScrollItemData)list.GetDataList()[0]).m_Type);
	}

	// プレゼント箱の絞り込みで「期限あり」を選ぶと, 期限のある登録記念の三つがそのまま残る.
	[Fact]
	public void ThePresentBoxFilteredToGiftsWithADeadlineKeepsThemAll()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		bool done = false;
		GameSystem.Inst.TutorialMng.Request_TutorialFinish(() => done = true);
		GameServerFixture.RunUntil(() => done);
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Present);
		GameServerFixture.RunUntilShown("PresentUI/m_PresentWindow/m_NormalObj/m_FilterButton");
		ScrollViewBase list = GameServerFixture.Find("PresentUI/m_PresentWindow/m_Scroll").GetComponent<ScrollViewBase>();
		GameServerFixture.RunUntil(() => list.GetDataList().Count == 3);

		GameServerFixture.Tap("PresentUI/m_PresentWindow/m_NormalObj/m_FilterButton");
		GameServerFixture.RunUntilShown(FILTER_BUTTON + "#8");
		GameServerFixture.Tap(FILTER_BUTTON + "#8");
		GameServerFixture.Tap("FilterUI/m_DecideButton");
		// The count stays at 3, so it can't end the wait; the wait is on the filter window closing
		// instead.
		GameServerFixture.RunUntil(() => !GameServerFixture.IsReady("FilterUI"));
		Assert.Equal(3, list.GetDataList().Count);
	}

	// サポート選択の並び替えで「大きい順」を選ぶと, HPの小さい順だった一覧がHPの大きい順になる (フレンドのサポートは Cleo).
	[Fact]
	public void TheFriendSelectSortedDescendingListsTheSupportsByHpDownwards()
	{
		GameServerFixture.SignUpAndLogIn("Bob");
		string bobSave = EngineLoop.DataFolder;
		string bobCode = GameSystem.Inst.UserDataMng.UserData.MyCode;
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Edit);
		GameServerFixture.RunUntilShown("EditTopUI");
		// Bob's support party 0, slot 0 gets his Cleo (1002000), and the whole support party is
		// then sent.
		EditUtility.AssignSupportPartyMember(0, 0, GameSystem.Inst.UserDataMng.UserCharaDatas.Single(c => c.Param.CharaID == 1002000).Param.MngID);
		bool done = false;
		new EditState_SupportEdit(Object.FindObjectOfType<EditMain>()).Request_SupportPartySetAll(0, p => done = true);
		GameServerFixture.RunUntil(() => done);
		GameServerFixture.SignUpAndLogIn("Carl");
		GameServerFixture.SignUpAndLogIn("Alice");
		string aliceSave = EngineLoop.DataFolder;
		done = false;
		// Alice searches Bob's code, proposes to the id found, and then Bob accepts the first
		// friend entry in his own list.
		GameSystem.Inst.FriendMng.Request_Search(bobCode, e => done = true);
		GameServerFixture.RunUntil(() => done);
		done = false;
		GameSystem.Inst.FriendMng.Request_Propose(GameSystem.Inst.FriendMng.SearchedFriendData.m_ID, e => done = true);
		GameServerFixture.RunUntil(() => done);
		GameServerFixture.LogInAgain(bobSave);
		done = false;
		GameSystem.Inst.FriendMng.Request_GetAll(FriendDefine.eGetAllType.Friend, e => done = true);
		GameServerFixture.RunUntil(() => done);
		done = false;
		GameSystem.Inst.FriendMng.Request_Accept(GameSystem.Inst.FriendMng.GetFriendDataAt(0).m_MngFriendID, e => done = true);
		GameServerFixture.RunUntil(() => done);
		GameServerFixture.LogInAgain(aliceSave);
		done = false;
		GameSystem.Inst.FriendMng.Request_GetAll(FriendDefine.eGetAllType.Both, e => done = true);
		GameServerFixture.RunUntil(() => done);
		// Before sorting, the supports are in ascending HP order.
		Assert.Equal(SupportHps().OrderBy(hp => hp), SupportHps());

		// as the friend select's sort button opens it
		bool sorted = false;
		// The sort overlay is opened as the support select opens it, and its callback flags that
		// the sort was applied.
		GameSystem.Inst.OverlayUIMng.Open(OverlayUIPlayerManager.eOverlaySceneID.Sort, new SortUIArg(UISettings.eUsingType_Sort.SupportSelect, () => sorted = true));
		GameServerFixture.RunUntilShown(SORT_BUTTON + "#9");
		GameServerFixture.Tap(SORT_BUTTON + "#9");
		GameServerFixture.Tap("SortUI/m_DecideButton");
		GameServerFixture.RunUntil(() => sorted);

		List<int> hps = SupportHps();
		Assert.Equal(hps.OrderByDescending(hp => hp), hps);
		// First above last rules out a list of equal HPs, which would pass both order checks.
		Assert.True(hps.First() > hps.Last());
	}

	private static List<int> SupportHps()
	{
		var friends = new List<FriendManager.FriendData>();
		var supports = new List<UserSupportData>();
		// eTitleType.None and -1 are passed as the filter; the friends and supports lists are
		// filled through the refs.
		GameSystem.Inst.FriendMng.FilterFriendList(eTitleType.None, -1, ref friends, ref supports);
		// Each support's HP comes from the calculated character parameters, not from a stored
		// field.
		return supports.Select(s => EditUtility.CalcCharaParam(s).Hp).ToList();
	}
}
