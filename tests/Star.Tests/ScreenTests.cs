using System.Linq;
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
		Assert.Contains(first, GameSystem.Inst.DbMng.TipsLoadingDB.m_Params.Select(p => p.m_Text));

		GameServerFixture.Tap(TIPS);
		GameServerFixture.RunUntil(() => TextAt(TIPS + "/m_Text") != first);
	}

	[Fact]
	public void EnemyViewerPlaysTheShownEffect()
	{
		GameServerFixture.SignUpAndLogIn("Viewer");
		GameServerFixture.LogInAgain(EngineLoop.DataFolder, "EnemyViewer");
		GameServerFixture.RunUntil(() => TextAt("EnemyViewerMain/m_EffectIDText") != "");
		string effect = TextAt("EnemyViewerMain/m_EffectIDText");

		GameServerFixture.Call("EnemyViewerMain", "OnClickEffectPlayButton");
		Assert.Contains(Object.FindObjectsOfType<EffectHandler>(), h => h.EffectID == effect && h.IsPlaying());
	}
}
