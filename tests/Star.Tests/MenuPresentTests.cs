/*
 * Checks receiving the three sign-up presents: all at once with the gold and gem totals and the
 * notice count, one at a time with the history order after a restart, and which dates a row shows.
 * DatesShown reports which of the three date texts exist under the first visible row.
 */
using System.Collections.Generic;
using System.Linq;
using Star;
using Star.UI;
using UnityEngine.UI;
using Xunit;

public class MenuPresentTests
{
	[Fact]
	public void AllSignupPresentsAreReceivedAtOnce()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		PresentManager presents = GameSystem.Inst.PresentMng;
		UserData user = GameSystem.Inst.UserDataMng.UserData;
		bool done = false;
		presents.Request_GetPresentList(e => done = true);
		GameServerFixture.RunUntil(() => done);
		List<long> all = presents.GetPresentList().Select(p => p.m_MngID).ToList();
		Assert.Equal(3, all.Count);

		// as the present window's "receive all" sends them: every present's id in one request
		done = false;
		presents.Request_Get(all, e => done = true);
		GameServerFixture.RunUntil(() => done);

		Assert.Equal(3, presents.GetGotList().Count);
		Assert.Empty(presents.GetPresentList());
		// 3000 gold and 100 gems come from the presents on top of the starting 10000 and 300.
		Assert.Equal(10000 + 3000, user.Gold);
		Assert.Equal(300 + 100, user.LimitedGem);
		Assert.Equal(0, GameSystem.Inst.UserDataMng.NoticePresentCount);
	}

	// 一つずつ受け取ると履歴は新しいものが先で, 次の起動でも同じ順.
	[Fact]
	public void TheHistoryListsTheNewestFirstAfterARestart()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		string save = UnityEngine.EngineLoop.DataFolder;
		PresentManager presents = GameSystem.Inst.PresentMng;
		bool done = false;
		presents.Request_GetPresentList(e => done = true);
		GameServerFixture.RunUntil(() => done);
		List<long> ids = presents.GetPresentList().Select(p => p.m_MngID).ToList();
		foreach (long id in ids)
		{
			done = false;
			presents.Request_Get(new List<long> { id }, e => done = true);
			GameServerFixture.RunUntil(() => done);
		}
		// Presents were received in list order, so the reversed ids are the newest-first history.
		ids.Reverse();
		Assert.Equal(ids, presents.GetHistoryList().Select(p => p.m_MngID));

		GameServerFixture.LogInAgain(save);
		done = false;
		GameSystem.Inst.PresentMng.Request_GetPresentList(e => done = true);
		GameServerFixture.RunUntil(() => done);
		// After the restart the present list is fetched again before the history is read.
		Assert.Equal(ids, GameSystem.Inst.PresentMng.GetHistoryList().Select(p => p.m_MngID));
	}

	// 未受取の行は期限だけを, 履歴の行は配布日と受取日だけを見せる.
	[Fact]
	public void AnUnreceivedRowShowsItsDeadlineAndAHistoryRowBothItsDates()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		PresentManager presents = GameSystem.Inst.PresentMng;
		bool done = false;
		GameSystem.Inst.TutorialMng.Request_TutorialFinish(() => done = true);
		GameServerFixture.RunUntil(() => done);
		done = false;
		presents.Request_GetPresentList(e => done = true);
		GameServerFixture.RunUntil(() => done);
		done = false;
		// Only the first present is received, so one present stays unreceived and the history has
		// one entry.
		presents.Request_Get(new List<long> { presents.GetPresentList()[0].m_MngID }, e => done = true);
		GameServerFixture.RunUntil(() => done);
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Present);
		GameServerFixture.RunUntilShown("PresentUI/m_PresentWindow/m_NormalObj/m_HistoryButton");
		ScrollViewBase list = GameServerFixture.Find("PresentUI/m_PresentWindow/m_Scroll").GetComponent<ScrollViewBase>();
		// The wait needs a non-empty list equal in length to the unreceived list, so the rows
		// shown are the unreceived ones.
		GameServerFixture.RunUntil(() => list.GetDataList().Count > 0 && list.GetDataList().Count == presents.GetPresentList().Count);
		Assert.Equal(new[] { "m_DeadLineText" }, DatesShown());

		GameServerFixture.Tap("PresentUI/m_PresentWindow/m_NormalObj/m_HistoryButton");
		GameServerFixture.RunUntilShown("PresentUI/m_PresentWindow/m_HistoryObj/m_ReturnButton");
		// After switching to history, the list must match the history's length before the rows are
		// read.
		GameServerFixture.RunUntil(() => list.GetDataList().Count > 0 && list.GetDataList().Count == presents.GetHistoryList().Count);
		Assert.Equal(new[] { "m_CreatedText", "m_ReceivedText" }, DatesShown());
	}

	private static IEnumerable<string> DatesShown()
	{
		Text[] shown = GameServerFixture.Find("PresentUI/m_PresentWindow/m_Scroll/m_Content/PresentItem(Clone)").GetComponentsInChildren<Text>();
		// Names come back in the fixed array order, filtered to those present in the row.
		return new[] { "m_DeadLineText", "m_CreatedText", "m_ReceivedText" }.Where(n => shown.Any(t => t.name == n));
	}
}
