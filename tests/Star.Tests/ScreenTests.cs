/*
 * Checks several screens after a fixture log-in: the loading tips and the friend request sort. It
 * also checks that every text row named in the source exists in the loaded master data. The enemy
 * and sound debug viewers and the gem shop's notice pages are covered too. Each test waits on UI
 * paths through the fixture and reads labels with TextAt.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Star;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
	private static string TextAt(string path)
	{
		return GameServerFixture.Find(path).GetComponent<Text>().text;
	}

	[Fact]
	public void LoadingScreenShowsATipAndATapShowsTheNext()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		GameSystem.Inst.LoadingUI.Open();
		const string TIPS = "GameSystem/m_LoadingUI/m_Body/m_TipsWindow";
		// shown and come in (a tap while it comes in only ends its coming in)
		GameServerFixture.RunUntil(() => GameServerFixture.IsReady(TIPS) && GameServerFixture.Find(TIPS).GetComponent<Star.UI.LoadingUITipsWindow>().GetState() == Star.UI.LoadingUITipsWindow.eState.Idle);
		string first = TextAt(TIPS + "/m_Text");
		// Checking against TipsLoadingDB shows the tip comes from master data, not from a fixed
		// label.
		Assert.Contains(first, GameSystem.Inst.DbMng.TipsLoadingDB.m_Params.Select(p => p.m_Text));

		GameServerFixture.Tap(TIPS);
		// The wait accepts any text other than the first, so any different tip passes.
		GameServerFixture.RunUntil(() => TextAt(TIPS + "/m_Text") != first);
	}

	// every text row that src/ names by eText_CommonDB or eText_MessageDB, and the week's days (offsets from Sunday), is
	// in the master data as the game loads it
	[Fact]
	public void EveryTextRowTheCodeNamesIsInTheLoadedMasterData()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		DatabaseManager db = GameSystem.Inst.DbMng;
		string root = System.AppContext.BaseDirectory;
		// Walks up from the test binary's folder to the one holding Star.sln, whose src folder is
		// then scanned.
		while (!File.Exists(Path.Combine(root, "Star.sln"))) { root = Path.GetDirectoryName(root); }
		// Group 1 picks the table and group 2 is parsed into that enum, which throws for a name
		// that isn't a member. A row counts as blank when its lookup returns the empty string, and
		// Distinct reports each use only once.
		var blank = Directory.GetFiles(Path.Combine(root, "src"), "*.cs", SearchOption.AllDirectories)
			.SelectMany(f => Regex.Matches(File.ReadAllText(f), @"eText_(Common|Message)DB\.(\w+)"))
			.Where(m => (m.Groups[1].Value == "Common" ? db.GetTextCommon(System.Enum.Parse<eText_CommonDB>(m.Groups[2].Value)) : db.GetTextMessage(System.Enum.Parse<eText_MessageDB>(m.Groups[2].Value))) == string.Empty)
			.Select(m => m.Value).Distinct();
		Assert.Empty(blank);
		Assert.All(System.Enum.GetValues<System.DayOfWeek>(), d => Assert.NotEmpty(UIUtility.GetDayOfWeek(d)));
	}

	[Fact]
	public void FriendsSortButtonReversesTheRequestList()
	{
		GameServerFixture.SignUpAndLogIn("Bob");
		string bob = GameSystem.Inst.UserDataMng.UserData.MyCode;
		GameServerFixture.SignUpAndLogIn("Cara");
		string cara = GameSystem.Inst.UserDataMng.UserData.MyCode;
		GameServerFixture.SignUpAndLogIn("Alice");
		// Search and proposal are awaited one after another, since Request_Propose reads
		// SearchedFriendData from the search before it.
		foreach (string code in new[] { bob, cara })
		{
			bool done = false;
			GameSystem.Inst.FriendMng.Request_Search(code, e => done = true);
			GameServerFixture.RunUntil(() => done);
			done = false;
			GameSystem.Inst.FriendMng.Request_Propose(GameSystem.Inst.FriendMng.SearchedFriendData.m_ID, e => done = true);
			GameServerFixture.RunUntil(() => done);
		}
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Menu);
		GameServerFixture.RunUntilShown("MenuTopUI");
		GameServerFixture.Call("MenuTopUI", "OnClickButtonCallBack 2");
		GameServerFixture.RunUntilShown("MenuFriendUI/m_TabGroup/m_ButtonParent/m_TabButtonPrefab(Clone)/m_Button#1");
		GameServerFixture.Tap("MenuFriendUI/m_TabGroup/m_ButtonParent/m_TabButtonPrefab(Clone)/m_Button#1");
		const string NAME = "MenuFriendUI/m_PendingListView/m_Content/PendingItem(Clone)/m_UserName";
		GameServerFixture.RunUntil(() => GameServerFixture.IsReady(NAME + "#2"));
		// The wait on #2 makes sure both pending rows exist before their names are captured.
		string[] shown = { TextAt(NAME + "#1"), TextAt(NAME + "#2") };

		GameServerFixture.Tap("MenuFriendUI/m_SortButton");
		// Two rows are enough here: the first now holds the former second name and the second
		// holds the former first.
		GameServerFixture.RunUntil(() => TextAt(NAME + "#1") == shown[1]);
		Assert.Equal(shown[0], TextAt(NAME + "#2"));
	}

	[Fact]
	public void EnemyViewerPlaysTheShownEffect()
	{
		GameServerFixture.SignUpAndLogIn("Viewer");
		GameServerFixture.LogInAgain(EngineLoop.DataFolder, "EnemyViewer");
		// The label is empty until the viewer has set an effect, so it is read only after that.
		GameServerFixture.RunUntil(() => TextAt("EnemyViewerMain/m_EffectIDText") != "");
		string effect = TextAt("EnemyViewerMain/m_EffectIDText");

		GameServerFixture.Call("EnemyViewerMain", "OnClickEffectPlayButton");
		// No frames run between the call and the check, so the handler must start playing within
		// the click handler.
		Assert.Contains(Object.FindObjectsOfType<EffectHandler>(), h => h.EffectID == effect && h.IsPlaying());
	}

	[Fact]
	public void SoundDebugsVoicePlayWaitsForAVoiceAfterTheCharacterIsPicked()
	{
		GameServerFixture.SignUpAndLogIn("Viewer");
		GameServerFixture.LogInAgain(EngineLoop.DataFolder, "SoundDebug");
		// The cue-sheet step is called on each poll, moving through the sheets until the label
		// shows the wanted name.
		GameServerFixture.RunUntil(() => { GameServerFixture.Call("SoundDebugMain", "OnDecideVOICECueSheet_R"); return TextAt("SoundDebugMain/m_VOICE_CueSheetNameText") == "Ann"; });

		// This play comes before any voice is picked; only the label after the second play is
		// checked.
		GameServerFixture.Call("SoundDebugMain", "OnDecideVOICE_Play");
		GameServerFixture.Call("SoundDebugMain", "OnDecideVOICE_R");
		GameServerFixture.Call("SoundDebugMain", "OnDecideVOICE_Play");
		Assert.Equal("voice_000", TextAt("SoundDebugMain/m_VOICE_CueNameText"));
	}

	[Fact]
	public void GemShopPagesOpenUnderTheirTitles()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		Star.UI.GemShopPlayer.Inst.Open(0, null);
		GameServerFixture.RunUntilShown("GemShopUI");
		GameServerFixture.Call("GemShopUI", "OnClickAgeButton 2");
		GameServerFixture.RunUntilShown("GemShopUI/m_Scroll/m_Content/m_RecipeItem(Clone)");
		string[] titles = { "Commercial transactions notice", "Payment services notice" };
		for (int page = 0; page < titles.Length; page++)
		{
			// Each URL button index opens the web view, whose title must match the entry of titles
			// at the same index.
			GameServerFixture.Call("GemShopUI", "OnClickURLButton " + page);
			Assert.Equal(titles[page], TextAt("GameSystem/m_WebViewWindow/m_TitleText"));
		}
	}
}
