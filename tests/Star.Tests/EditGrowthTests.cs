/*
 * Drives the edit scene's upgrade, limit-break and evolution screens through the UI and checks the
 * character, gold and item counts they leave behind. OpenFor is the shared entry: it picks a mode
 * on the edit top screen and then a character by name from the list. Decide then carries one
 * confirmed step through its result screen and back to the edit top screen, so the next OpenFor
 * starts from there. The evolution test depends on that order: limit break, then upgrade, then
 * evolution.
 */
using System.Linq;
using Star;
using UnityEngine.UI;
using Xunit;

public class EditGrowthTests
{
	private const string CHARA_ITEM = "CharaListUI/m_CharaListGroup/m_Scroll/m_Content/m_CharaItem(Clone)";
	private const string SEED_ADD = "UpgradeUI/m_MaterialPanel/m_Scroll/m_Content/m_MaterialItem(Clone)/m_NumberSelectCloner/m_Prefab(Clone)/m_AddButton";
	private const string YES = "GameSystem/m_CommonMessageWindow/m_YesButton";

	// 編成シーンの上の画面から N 番 (3 強化, 4 限界突破, 5 進化) を開き, 一覧でその名前のキャラを選ぶ.
	private static void OpenFor(int button, string name)
	{
		GameServerFixture.RunUntilShown("EditTopUI");
		GameServerFixture.Call("EditTopUI", "OnClickButtonCallBack " + button);
		GameServerFixture.RunUntilShown(CHARA_ITEM);
		int i = 1;
		// "#i" selects the i-th matching clone counting from 1, and the first item whose name text
		// begins with the given name wins; with no match the search runs past the list, where Find
		// throws.
		while (!GameServerFixture.Find(CHARA_ITEM + "#" + i).transform.Find("m_Name").GetComponent<Text>().text.StartsWith(name))
		{
			i++;
		}
		GameServerFixture.Call(CHARA_ITEM + "#" + i, "OnClickCallBack");
	}

	// キャラ強化: 同属性の素材 (アップグレードシード) 1個で 100 x 1.2 の経験値, Lv1 の代金, 次のレベルは CharaExpDB の 100 で Lv2.
	[Fact]
	public void UpgradeWithOneSameElementSeedIsStoredByTheServer()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		UserCharacterData ann = GameSystem.Inst.UserDataMng.UserCharaDatas.Single(c => c.Param.CharaID == 1000000);
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Edit);
		OpenFor(3, "Ann");

		GameServerFixture.RunUntilShown(SEED_ADD);
		GameServerFixture.Tap(SEED_ADD);
		GameServerFixture.Tap("UpgradeUI/m_MaterialPanel/m_InfoPanel/m_DecideButton");
		GameServerFixture.RunUntilShown(YES);
		GameServerFixture.Tap(YES);
		// The wait ends on the level the client holds for Ann, so the assertions after it read
		// values already updated from the server's reply.
		GameServerFixture.RunUntil(() => ann.Param.Lv == 2);

		Assert.Equal(2, ann.Param.Lv);
		Assert.Equal(120L, ann.Param.Exp);
		// The gold assertion expects exactly 100 taken from a starting 10000 for the single Lv1
		// upgrade, and the item assertion expects nine of item 1 left after one seed.
		Assert.Equal(10000L - 100L, GameSystem.Inst.UserDataMng.UserData.Gold);
		Assert.Equal(9, GameSystem.Inst.UserDataMng.GetItemNum(1));
	}

	// 決定して確認の Yes を押し, 結果の画面を触って閉じ, 戻るボタンで編成の上の画面へ戻る.
	private static void Decide(string decide, System.Func<bool> stored, string result)
	{
		GameServerFixture.Tap(decide);
		GameServerFixture.RunUntilShown(YES);
		GameServerFixture.Tap(YES);
		GameServerFixture.RunUntil(stored);
		GameServerFixture.RunUntilShown(result);
		// The screen is touched until the result is no longer ready, because one touch may not be
		// enough to dismiss it.
		GameServerFixture.RunUntil(() =>
		{
			GameServerFixture.TouchScreen();
			return !GameServerFixture.IsReady(result);
		});
		// The flow can come back either to the character list or to the material panel, so back is
		// tapped while either one shows, until the edit top screen is ready for the next OpenFor.
		GameServerFixture.RunUntil(() =>
		{
			if (GameServerFixture.IsReady(CHARA_ITEM) || GameServerFixture.IsReady("UpgradeUI/m_MaterialPanel"))
			{
				GameServerFixture.Tap("GameSystem/m_GlobalUI/m_MainGroup/m_BackButton");
			}
			return GameServerFixture.IsReady("EditTopUI");
		});
	}

	// 進化: Cleo は限界突破1回 (結晶1個) でレベル上限 3, 強化素材3個で Lv3 になり, 通常素材 (羽1個) で進化する.
	[Fact]
	public void CleoAtMaxLimitBreakAndLevelEvolvesAndIsStored()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		UserCharacterData cleo = GameSystem.Inst.UserDataMng.UserCharaDatas.Single(c => c.Param.CharaID == 1002000);
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Edit);

		OpenFor(4, "Cleo");
		GameServerFixture.RunUntilShown("LimitBreakUI/m_MaterialPanel/m_DecideButton");
		GameServerFixture.Call("LimitBreakUI", "OnClickChoicesButton 0");
		Decide("LimitBreakUI/m_MaterialPanel/m_DecideButton", () => cleo.Param.LimitBreak == 1, "LimitBreakResultUI");

		OpenFor(3, "Cleo");
		GameServerFixture.RunUntilShown(SEED_ADD);
		// Three taps on the add button put three seeds on the decision.
		for (int i = 0; i < 3; i++)
		{
			GameServerFixture.Tap(SEED_ADD);
		}
		Decide("UpgradeUI/m_MaterialPanel/m_InfoPanel/m_DecideButton", () => cleo.Param.Lv == 3, "UpgradeResultUI");

		OpenFor(5, "Cleo");
		GameServerFixture.RunUntilShown("EvolutionUI/m_MaterialPanel/m_DecideButton");
		GameServerFixture.Call("EvolutionUI", "OnClickChoicesButton 0");
		GameServerFixture.Tap("EvolutionUI/m_MaterialPanel/m_DecideButton");
		GameServerFixture.RunUntilShown(YES);
		GameServerFixture.Tap(YES);
		GameServerFixture.RunUntil(() => cleo.Param.CharaID == 1002001);

		// The tuple checks the new id, the kept level 3, the new MaxLv 10 and the limit break
		// reset to 0 in one assertion.
		Assert.Equal((1002001, 3, 10, 0), (cleo.Param.CharaID, cleo.Param.Lv, cleo.Param.MaxLv, cleo.Param.LimitBreak));
		Assert.Equal(0, GameSystem.Inst.UserDataMng.GetItemNum(5));
	}
}
