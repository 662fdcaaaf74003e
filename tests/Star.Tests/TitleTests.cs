/*
 * Runs the title screen's cache and data clear windows on a logged-in player. It reads titles and
 * messages from the common message window and the data clear group.
 */
using Star;
using UnityEngine.UI;
using Xunit;

public class TitleTests
{
	// タイトルのキャッシュ削除とデータ削除: 窓が文を出し, データ削除は二度の確認のあと端末の登録を消して知らせを出す.
	[Fact]
	public void TheTitlesClearWindowsShowTheirTextsAndTheDataClearDeletesThePlayer()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		GameServerFixture.LogInAgain(UnityEngine.EngineLoop.DataFolder, "Title");
		GameServerFixture.RunUntilShown("TitleMain/m_UI/m_DataClearBotton");
		GameServerFixture.Tap("TitleMain/m_UI/m_CacheClearButton");
		GameServerFixture.RunUntilShown(WINDOW + "/m_NoButton");
		Assert.Equal("Clear the cache", Text(WINDOW + "/m_TitleText"));
		GameServerFixture.Tap(WINDOW + "/m_NoButton");

		GameServerFixture.Tap("TitleMain/m_UI/m_DataClearBotton");
		GameServerFixture.RunUntilShown("TitleMain/m_UI/m_DataClearWindowGroup/DeleteButton");
		Assert.StartsWith("All play data of this device will be deleted.", Text("TitleMain/m_UI/m_DataClearWindowGroup/Message"));
		GameServerFixture.Tap("TitleMain/m_UI/m_DataClearWindowGroup/DeleteButton");
		GameServerFixture.RunUntilShown(WINDOW + "/m_YesButton");
		Assert.Equal("Delete play data", Text(WINDOW + "/m_TitleText"));
		GameServerFixture.Tap(WINDOW + "/m_YesButton");
		// The wait needs both the OK button and the changed title, since the same window showed
		// the delete confirm.
		GameServerFixture.RunUntil(() => GameServerFixture.IsReady(WINDOW + "/m_OKButton") && Text(WINDOW + "/m_TitleText") == "Data deleted");
		// IsNeedSignup being true shows that the player's registration is gone after the delete.
		Assert.True(APIUtility.IsNeedSignup());
	}

	private const string WINDOW = "GameSystem/m_CommonMessageWindow";

	private static string Text(string path)
	{
		return GameServerFixture.Find(path).GetComponent<Text>().text;
	}
}
