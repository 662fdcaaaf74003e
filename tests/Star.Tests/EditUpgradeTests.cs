/*
 * Covers the character detail's seen mark and an upgrade of a character drawn from the tutorial
 * gacha. DrawUntil draws and redraws until the wanted character id is owned. OpenUpgradeFor then
 * scrolls the upgrade list to that character and clicks it. The Dana test runs them in that order
 * and then walks the upgrade through its result screen.
 */
using System.Linq;
using Star;
using Star.UI;
using Star.UI.CharaList;
using UnityEngine;
using UnityEngine.UI;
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
		// A fresh account's Ann starts as new.
		Assert.True(ann.IsNew);

		// the town that the detail is opened over shows the global UI
		GameSystem.Inst.GlobalUI.Open();
		CharaDetailPlayer.Inst.Open(ann.Param.MngID);
		GameServerFixture.RunUntilShown("CharaDetailUI");
		GameServerFixture.Tap("GameSystem/m_GlobalUI/m_MainGroup/m_BackButton");
		GameServerFixture.RunUntil(() => !ann.IsNew);
		Assert.False(ann.IsNew);

		GameServerFixture.LogInAgain(save);
		// The character is looked up again by MngID, since the restart loads fresh user data.
		Assert.False(GameSystem.Inst.UserDataMng.GetUserCharaData(ann.Param.MngID).IsNew);
	}

	// チュートリアルのガチャを, そのキャラが出るまで引き直す.
	private static UserCharacterData DrawUntil(int charaID)
	{
		// The sequence is set to the step before the tutorial draw, so the Gem10 request is made
		// as the tutorial draw.
		GameSystem.Inst.TutorialMng.SetTutoarialSeq(eTutorialSeq.ADVGachaPrevPlayed_NextIsGachaPlay);
		bool done = false;
		GameSystem.Inst.Gacha.Request_GachaPlay(1, GachaDefine.ePlayType.Gem10, (r, m) => done = true);
		GameServerFixture.RunUntil(() => done);
		// Redraws repeat until a character with the given id is owned; the first match is
		// returned.
		while (!GameSystem.Inst.UserDataMng.UserCharaDatas.Any(c => c.Param.CharaID == charaID))
		{
			done = false;
			GameSystem.Inst.Gacha.Request_GachaRePlay((r, m) => done = true);
			GameServerFixture.RunUntil(() => done);
		}
		return GameSystem.Inst.UserDataMng.UserCharaDatas.First(c => c.Param.CharaID == charaID);
	}

	// 強化の一覧をそのキャラまでスクロールして選ぶ (一覧は見えている分の項目を使い回す).
	private static void OpenUpgradeFor(UserCharacterData chara)
	{
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Edit);
		GameServerFixture.RunUntilShown("EditTopUI");
		GameServerFixture.Call("EditTopUI", "OnClickButtonCallBack 3");
		GameServerFixture.RunUntilShown("CharaListUI/m_CharaListGroup/m_Scroll/m_Content/m_CharaItem(Clone)");
		// The scroll index is the character's position in UserCharaDatas, used as its position in
		// the list.
		GameServerFixture.Call("CharaListUI/m_CharaListGroup/m_Scroll", "SetScrollValueFromIdx " + GameSystem.Inst.UserDataMng.UserCharaDatas.IndexOf(chara));
		string name = GameSystem.Inst.DbMng.CharaListDB.GetParam(chara.Param.CharaID).m_Name;
		CharaListScrollItem item = null;
		// Items are reused as the list scrolls, so the search is repeated until one with the
		// matching name shows. The trailing space keeps a name that only begins with the wanted
		// one from matching.
		GameServerFixture.RunUntil(() => (item = GameServerFixture.Find("CharaListUI/m_CharaListGroup/m_Scroll/m_Content").GetComponentsInChildren<CharaListScrollItem>()
			.FirstOrDefault(i => i.transform.Find("m_Name").GetComponent<Text>().text.StartsWith(name + " "))) != null);
		item.OnClickCallBack();
	}

	// Dana (チュートリアルのガチャで出る) を種1個で強化すると, 結果の画面が出て Lv2/30 を示し, 触ると強化の画面へ戻る.
	[Fact]
	public void UpgradingDanaShowsItsResultAndATouchLeadsBack()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		OpenUpgradeFor(DrawUntil(1003000));
		string add = "UpgradeUI/m_MaterialPanel/m_Scroll/m_Content/m_MaterialItem(Clone)/m_NumberSelectCloner/m_Prefab(Clone)/m_AddButton";
		GameServerFixture.RunUntilShown(add);
		GameServerFixture.Tap(add);
		GameServerFixture.Tap("UpgradeUI/m_MaterialPanel/m_InfoPanel/m_DecideButton");
		GameServerFixture.RunUntilShown("GameSystem/m_CommonMessageWindow/m_YesButton");
		GameServerFixture.Tap("GameSystem/m_CommonMessageWindow/m_YesButton");

		string level = "UpgradeResultUI/m_CharaInfoPanel/m_InfoState/m_LevelState/m_After/m_LevelText";
		// The wait needs both a ready result text and the value "Lv2/30", because the text can be
		// ready before it is set.
		GameServerFixture.RunUntil(() => GameServerFixture.IsReady(level) && GameServerFixture.Find(level).GetComponent<Text>().text == "Lv2/30");
		// Touches repeat until the upgrade material panel is ready again.
		GameServerFixture.RunUntil(() =>
		{
			GameServerFixture.TouchScreen();
			return GameServerFixture.IsReady("UpgradeUI/m_MaterialPanel");
		});
		Assert.Equal("Dana", GameServerFixture.Find("UpgradeUI/m_CharaInfoPanel/m_InfoTitle/m_NameText").GetComponent<Text>().text);
	}
}
