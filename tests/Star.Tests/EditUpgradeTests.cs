using System.Linq;
using Star;
using Star.UI;
using UnityEngine;
using Xunit;

public class EditUpgradeTests
{
	// キャラ詳細を開いて戻るボタンで閉じると見た印が送られ, 次の起動でもそのキャラは新着でない (APIUtility は shown 0 を新着とする).
	[Fact]
	public void ClosingTheDetailMarksTheCharacterAsSeen()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		string save = EngineLoop.DataFolder;
		UserCharacterData ann = GameSystem.Inst.UserDataMng.UserCharaDatas.Single(c => c.Param.CharaID == 1000000);
		Assert.True(ann.IsNew);

		// the town that the detail is opened over shows the global UI
		GameSystem.Inst.GlobalUI.Open();
		CharaDetailPlayer.Inst.Open(ann.Param.MngID);
		GameServerFixture.RunUntilShown("CharaDetailUI");
		GameServerFixture.Tap("GameSystem/m_GlobalUI/m_MainGroup/m_BackButton");
		GameServerFixture.RunUntil(() => !ann.IsNew);
		Assert.False(ann.IsNew);

		GameServerFixture.LogInAgain(save);
		Assert.False(GameSystem.Inst.UserDataMng.GetUserCharaData(ann.Param.MngID).IsNew);
	}
}
