/*
 * Replays library content from the menu: a character's story, read to its end, and a summon line
 * left with the back button. Both tests open the library the same way through two direct callback
 * calls, then tap through the pages; TapWhenShown waits for each element before tapping it.
 */
using Star;
using Xunit;

public class LibraryTests
{
	private const string PAGE = "MenuLibraryEventUI/";

	private static void TapWhenShown(string path)
	{
		GameServerFixture.RunUntilShown(path);
		GameServerFixture.Tap(path);
	}

	[Fact]
	public void CharacterStoryReplayedFromTheLibraryReturnsToTheLibrary()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Menu);
		// Each call waits for its screen before invoking the callback, so the second one runs only
		// after the first has opened the library.
		foreach (string[] call in new[] { new[] { "MenuTopUI", "OnClickButtonCallBack 11" }, new[] { "MenuLibraryUI", "OnSelectButtonCallBack 3" } })
		{
			GameServerFixture.RunUntilShown(call[0]);
			GameServerFixture.Call(call[0], call[1]);
		}

		// characters, the title, Ann, her own stories, the first of them
		TapWhenShown(PAGE + "m_MainGroup/m_CharaScenarioButton");
		TapWhenShown(PAGE + "m_TitleGroup/m_Scroll/m_Content/TitleItem(Clone)");
		TapWhenShown(PAGE + "m_CharaGroup/m_Scroll/m_Content/CharaItem(Clone)");
		TapWhenShown(PAGE + "m_SingleOrCrossGroup/m_SingleButton");
		GameServerFixture.RunUntilShown(PAGE + "m_ADVListGroup/m_Scroll/m_Content/ADVItem(Clone)/m_TitleName");
		Assert.Equal("Prologue", GameServerFixture.Find(PAGE + "m_ADVListGroup/m_Scroll/m_Content/ADVItem(Clone)/m_TitleName").GetComponent<UnityEngine.UI.Text>().text);
		GameServerFixture.Tap(PAGE + "m_ADVListGroup/m_Scroll/m_Content/ADVItem(Clone)");

		// the story read to its end, a tap a line
		GameServerFixture.RunUntilShown("ADVPlayer/m_ScreenButton");
		// The screen button is tapped only while ready, and the wait ends on either the library or
		// the top menu, so the assertion can tell a return to the library from one to the top
		// menu.
		GameServerFixture.RunUntil(() =>
		{
			if (GameServerFixture.IsReady("ADVPlayer/m_ScreenButton"))
			{
				GameServerFixture.Tap("ADVPlayer/m_ScreenButton");
			}
			return GameServerFixture.IsReady("MenuLibraryUI") || GameServerFixture.IsReady("MenuTopUI");
		});
		Assert.True(GameServerFixture.IsReady("MenuLibraryUI"));
	}

	// 召喚演出の台詞から戻るボタンで召喚の一覧に戻ると, 台詞のスキップボタンは消える.
	[Fact]
	public void BackFromASummonLineReturnsToTheSummonListWithoutItsSkipButton()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Menu);
		foreach (string[] call in new[] { new[] { "MenuTopUI", "OnClickButtonCallBack 11" }, new[] { "MenuLibraryUI", "OnSelectButtonCallBack 3" } })
		{
			GameServerFixture.RunUntilShown(call[0]);
			GameServerFixture.Call(call[0], call[1]);
		}

		// characters, the title, Ann, her summon lines, the first of them
		TapWhenShown(PAGE + "m_MainGroup/m_CharaScenarioButton");
		TapWhenShown(PAGE + "m_TitleGroup/m_Scroll/m_Content/TitleItem(Clone)");
		TapWhenShown(PAGE + "m_CharaGroup/m_Scroll/m_Content/CharaItem(Clone)");
		TapWhenShown(PAGE + "m_SingleOrCrossGroup/m_SummonButton");
		TapWhenShown(PAGE + "m_SummonGroup/m_Scroll/m_Content/SummonItem(Clone)");
		// The flavor skip button shows while the summon line plays.
		GameServerFixture.RunUntilShown(PAGE + "m_FlavorSkipButtonObj");

		TapWhenShown("GameSystem/m_GlobalUI/m_MainGroup/m_BackButton");
		GameServerFixture.RunUntilShown(PAGE + "m_SummonGroup/m_Scroll/m_Content/SummonItem(Clone)");
		// Back returns to the summon list, and the skip button must no longer be ready.
		Assert.False(GameServerFixture.IsReady(PAGE + "m_FlavorSkipButtonObj"));
	}
}
