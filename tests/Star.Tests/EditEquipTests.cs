/*
 * Runs the Edit scene against the game server fixture. One test limit-breaks Ann until the second
 * break is refused for want of crystals. The other saves the second support party with Beth, then
 * checks it after logging in again with the same data folder.
 */
using System.Linq;
using Star;
using Star.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditEquipTests
{
	private const string CHARA_ITEM = "CharaListUI/m_CharaListGroup/m_Scroll/m_Content/m_CharaItem(Clone)";

	// 限界突破: Ann の1回目は星の結晶1個で済み, 2回目は結晶2個が要るので, 画面は素材の選択も決定も押せなくする.
	[Fact]
	public void TheSecondLimitBreakIsOffWhenTheCrystalsAreShort()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		UserCharacterData ann = GameSystem.Inst.UserDataMng.UserCharaDatas.Single(c => c.Param.CharaID == 1000000);
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Edit);
		GameServerFixture.RunUntilShown("EditTopUI");
		// Calls the top menu's button callback with 4, which leads to the character list used
		// below.
		GameServerFixture.Call("EditTopUI", "OnClickButtonCallBack 4");

		for (int time = 1; time <= 2; time++)
		{
			// Each round picks character item "#1", checks by its name text that it is Ann, and
			// opens its limit break material panel.
			GameServerFixture.RunUntilShown(CHARA_ITEM + "#1");
			Assert.StartsWith("Ann", GameServerFixture.Find(CHARA_ITEM + "#1").transform.Find("m_Name").GetComponent<Text>().text);
			GameServerFixture.Call(CHARA_ITEM + "#1", "OnClickCallBack");
			GameServerFixture.RunUntilShown("LimitBreakUI/m_MaterialPanel/m_DecideButton");
			bool on = GameServerFixture.Find("LimitBreakUI/m_MaterialPanel/m_Item0/m_Button").GetComponent<CustomButton>().Interactable;
			// The first material button is on in the first round only; an off button ends the loop
			// before anything is spent.
			Assert.Equal(time == 1, on);
			if (!on)
			{
				break;
			}
			GameServerFixture.Call("LimitBreakUI", "OnClickChoicesButton 0");
			GameServerFixture.Tap("LimitBreakUI/m_MaterialPanel/m_DecideButton");
			GameServerFixture.RunUntilShown("GameSystem/m_CommonMessageWindow/m_YesButton");
			GameServerFixture.Tap("GameSystem/m_CommonMessageWindow/m_YesButton");
			GameServerFixture.RunUntilShown("LimitBreakResultUI");
			// The screen is touched on every check until the result UI is gone, which taps through
			// it.
			GameServerFixture.RunUntil(() =>
			{
				GameServerFixture.TouchScreen();
				return !GameServerFixture.IsReady("LimitBreakResultUI");
			});
		}

		Assert.False(GameServerFixture.Find("LimitBreakUI/m_MaterialPanel/m_DecideButton").GetComponent<CustomButton>().Interactable);
		// One break is done: LimitBreak is 1 and MaxLv is 35, with item 4 at 0.
		Assert.Equal((1, 35), (ann.Param.LimitBreak, ann.Param.MaxLv));
		Assert.Equal(0, GameSystem.Inst.UserDataMng.GetItemNum(4));
	}

	// サポート編成: 2組目の1枠目に Beth を入れて2組目を使うと送れば, 次の起動でそれが返る.
	[Fact]
	public void SecondSupportPartyChosenComesBackAtTheNextStart()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		// The data folder is kept before any change, so LogInAgain below restarts from the same
		// save.
		string save = EngineLoop.DataFolder;
		long beth = GameSystem.Inst.UserDataMng.UserCharaDatas.Single(c => c.Param.CharaID == 1001000).Param.MngID;
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Edit);
		GameServerFixture.RunUntilShown("EditTopUI");

		// as the support party screen changes the party, then leaving it sends every support party with the chosen one active
		EditUtility.AssignSupportPartyMember(1, 0, beth);
		bool done = false;
		// The state is built directly on the scene's EditMain; party index 1 is sent as the active
		// one, and the reply callback sets done.
		new EditState_SupportEdit(Object.FindObjectOfType<EditMain>()).Request_SupportPartySetAll(1, p => done = true);
		GameServerFixture.RunUntil(() => done);

		GameServerFixture.LogInAgain(save);
		// After the new start, the active support party and the selected index are both 1, and
		// that party's first slot holds Beth's MngID.
		Assert.Equal(1, GameSystem.Inst.UserDataMng.GetActivateSupportPartyIndex());
		Assert.Equal(1, GameSystem.Inst.GlobalParam.SelectedSupportPartyIndex);
		Assert.Equal(beth, GameSystem.Inst.UserDataMng.UserSupportPartyDatas[1].CharaMngIDs[0]);
	}
}
