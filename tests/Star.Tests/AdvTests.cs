/*
 * Drives the story (ADV) screens in two ways. Two tests build their objects on a bare engine
 * through EngineLoop, then check the back log's items and the parser's output for one line. Two
 * tests log a user in through GameServerFixture and tap through the stand-picture viewer and the
 * story player's auto mode. Between taps they step the engine or wait with RunUntil, so each check
 * reads the state after the tapped change has taken effect.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Star.ADV;
using Star.UI;
using Star.UI.ADV;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdvTests
{
	[Fact]
	public void BackLogShowsTheLinesSaidSoFar()
	{
		EngineLoop.Reset();
		ADVBackLog backLog = null;
		// The builder runs only when LoadFirstScene loads ADV, so backLog is set only after that
		// call and is used from then on.
		EngineLoop.RegisterScene("ADV", () =>
		{
			var root = new GameObject("BackLog");
			root.AddComponent<RectTransform>();
			backLog = root.AddComponent<ADVBackLog>();
			// as the scene holds it: the scroll's item prefab is a log item
			EngineLoop.AfterFill = () =>
			{
				// By the time this hook runs, the back log has an ADVBackLogScroll child. The Item
				// object put under it becomes the private m_ItemIconPrefab of ScrollViewBase
				// through reflection, which throws if that field is renamed.
				var scroll = backLog.GetComponentInChildren<ADVBackLogScroll>();
				var item = new GameObject("Item");
				item.transform.SetParent(scroll.transform, false);
				item.AddComponent<RectTransform>();
				typeof(ScrollViewBase).GetField("m_ItemIconPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scroll, item.AddComponent<ADVBackLogItem>());
			};
		});
		EngineLoop.LoadFirstScene("ADV");
		backLog.Setup();
		// Two lines are logged with empty first two arguments and no ruby, and both must come back
		// as item texts.
		backLog.AddText("", "", "Good morning.", new List<ADVParser.RubyData>());
		backLog.AddText("", "", "Then let's go.", new List<ADVParser.RubyData>());

		backLog.Open();
		// The steps give Open, and then the scroll to index 0, frames to take effect before the
		// items are read.
		EngineLoop.Step(3);
		backLog.GetComponentInChildren<ADVBackLogScroll>().SetScrollValueFromIdx(0);
		EngineLoop.Step();

		// Only copies end in "(Clone)", so the Item prefab itself, also an ADVBackLogItem, is left
		// out; each copy's text sits in a child Text named m_TextObj.
		string[] shown = backLog.GetComponentsInChildren<ADVBackLogItem>().Where(i => i.name.EndsWith("(Clone)"))
			.Select(i => i.GetComponentsInChildren<Text>().First(t => t.name == "m_TextObj").text).ToArray();
		// The shown texts are sorted because item order is not checked. "Good morning." sorts
		// before "Then let's go.", so the expected array is already in that order, and an extra or
		// missing item fails.
		Assert.Equal(new[] { "Good morning.", "Then let's go." }, shown.OrderBy(s => s));
	}

	[Fact]
	public void TalkTextDropsTheWaitTagAndShowsStrongAsBiggerText()
	{
		EngineLoop.Reset();
		var parser = new ADVParser();
		// Setup gets null first and a bare ADVTalkCustomWindow; no scene is loaded for this test.
		parser.Setup(null, new GameObject("TalkWindow").AddComponent<ADVTalkCustomWindow>());
		var rubyList = new List<ADVParser.RubyData>();
		string shown = parser.ParseAll("You worry too much.<wait=0.3> But <strong>thank you</strong>.", false, false, null, ref rubyList);

		// Trace: "<wait=0.3>" is removed with nothing in its place and the space after it is kept,
		// and "<strong>thank you</strong>" becomes "<size=54>thank you</size>". With no ruby tags,
		// the ruby list stays empty.
		Assert.Equal("You worry too much. But <size=54>thank you</size>.", shown);
		Assert.Empty(rubyList);
	}

	[Fact]
	public void StandPicViewerBuildsTheTypedCharactersPlaysTheEmotionOnBothAndTogglesTheTalkWindow()
	{
		GameServerFixture.SignUpAndLogIn("Viewer");
		GameServerFixture.LogInAgain(EngineLoop.DataFolder, "ADVStandPicViewer");
		// The viewer's m_Player is taken once and polled until IsDonePrepare before any input is
		// typed.
		ADVPlayer player = Object.FindObjectOfType<ADVStandPicViewer>().m_Player;
		GameServerFixture.RunUntil(() => player.IsDonePrepare);
		// its menu is seen as it opens: the opacity slider starts at 1
		Assert.Equal(1f, Object.FindObjectOfType<ADVStandPicViewer>().m_DebugMenu.alpha);
		// the third panel stays empty and is skipped
		GameServerFixture.Find("ADVStandPicViewer/m_DebugMenu/m_CharaPanel0/m_ADVCharaIDInput").GetComponent<InputField>().text = "c001";
		GameServerFixture.Find("ADVStandPicViewer/m_DebugMenu/m_CharaPanel1/m_ADVCharaIDInput").GetComponent<InputField>().text = "c002";
		GameServerFixture.Tap("ADVStandPicViewer/m_DebugMenu/m_CharaLoadButton");
		// once their poses are on, both show, each where its panel says
		GameServerFixture.RunUntil(() => player.StandPicManager.GetCharaPosition("c002") == (Vector2)Star.ADVUtility.GetStandPosition(Star.eADVStandPosition.Five_4));
		// Only active stand pictures are counted, in list order, so c001 must come before c002 and
		// the empty third panel must add none.
		Assert.Equal(new[] { "c001", "c002" }, player.StandPicManager.GetStandPicList().Where(p => p.gameObject.activeInHierarchy).Select(p => p.ADVCharaID));

		// The emotion ID is typed in m_EmoPanel but played from the button in m_DebugMenu.
		GameServerFixture.Find("ADVStandPicViewer/m_EmoPanel/m_EmoIDInput").GetComponent<InputField>().text = "surprise";
		GameServerFixture.Tap("ADVStandPicViewer/m_DebugMenu/m_PlayEmoButton");
		// Two effect handlers under the effect manager, one per loaded character, show that the
		// emotion played on both.
		GameServerFixture.RunUntil(() => player.ADVEffectManager.GetComponentsInChildren<Star.EffectHandler>().Length == 2);

		// Opening is checked at once after the first tap, while closing after the second tap is
		// waited for over frames.
		GameServerFixture.Tap("ADVStandPicViewer/m_ToggleWindow");
		Assert.True(player.TalkWindow.IsOpen());
		GameServerFixture.Tap("ADVStandPicViewer/m_ToggleWindow");
		GameServerFixture.RunUntil(() => !player.TalkWindow.IsOpen());
	}

	[Fact]
	public void AutoFromTheSystemPanelPlaysTheStoryOnAndStopsWhenTurnedOff()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		// The story parameters go in before the switch to the ADV scene is requested.
		Star.GameSystem.Inst.GlobalParam.SetAdvParam(1, Star.SceneDefine.eSceneID.Town, false);
		Star.SceneLoader.Inst.TransitSceneAsync(Star.SceneDefine.eSceneID.ADV);
		const string TEXT = "ADVPlayer/m_TalkWindow/m_CustomWindowPrefab(Clone)/m_TextObj";
		// IsReady is checked before Find, so the wait never looks up the text object before it
		// exists; the wait ends on the first non-empty line.
		GameServerFixture.RunUntil(() => GameServerFixture.IsReady(TEXT) && GameServerFixture.Find(TEXT).GetComponent<Text>().text != "");
		string first = GameServerFixture.Find(TEXT).GetComponent<Text>().text;
		ADVPlayer player = Object.FindObjectOfType<ADVPlayer>();

		// Auto is turned on from the system panel, and IsEnableAuto is read straight after the tap
		// with no step between.
		GameServerFixture.Tap("ADVPlayer/m_SystemPanel/m_ToggleButton");
		GameServerFixture.Tap("ADVPlayer/m_SystemPanel/m_AutoButton");
		Assert.True(player.IsEnableAuto);
		// the next line comes with no tap
		GameServerFixture.RunUntil(() => GameServerFixture.Find(TEXT).GetComponent<Text>().text != first);

		// A second tap on the same button turns auto off, again checked with no wait.
		GameServerFixture.Tap("ADVPlayer/m_SystemPanel/m_AutoButton");
		Assert.False(player.IsEnableAuto);
	}
}
