using System.Linq;
using Star;
using Xunit;

public class EditGrowthTests
{
	private const string CHARA_ITEM = "CharaListUI/m_CharaListGroup/m_Scroll/m_Content/m_CharaItem(Clone)";
	private const string SEED_ADD = "UpgradeUI/m_MaterialPanel/m_Scroll/m_Content/m_MaterialItem(Clone)/m_NumberSelectCloner/m_Prefab(Clone)/m_AddButton";
	private const string YES = "GameSystem/m_CommonMessageWindow/m_YesButton";

	// 編成シーンの上の画面から N 番 (3 強化, 4 限界突破, 5 進化) を開き, 一覧の I 番目 (1 から) のキャラを選ぶ.
	private static void OpenFor(int button, int chara)
	{
		GameServerFixture.RunUntilShown("EditTopUI");
		GameServerFixture.Call("EditTopUI", "OnClickButtonCallBack " + button);
		GameServerFixture.RunUntilShown(CHARA_ITEM + "#" + chara);
		GameServerFixture.Call(CHARA_ITEM + "#" + chara, "OnClickCallBack");
	}

	// キャラ強化: 同属性の素材 (アップグレードシード) 1個で 100 x 1.2 の経験値, Lv1 の代金, 次のレベルは CharaExpDB の 100 で Lv2.
	[Fact]
	public void UpgradeWithOneSameElementSeedIsStoredByTheServer()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		UserCharacterData ann = GameSystem.Inst.UserDataMng.UserCharaDatas.Single(c => c.Param.CharaID == 1000000);
		SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Edit);
		OpenFor(3, 1);

		GameServerFixture.RunUntilShown(SEED_ADD);
		GameServerFixture.Tap(SEED_ADD);
		GameServerFixture.Tap("UpgradeUI/m_MaterialPanel/m_InfoPanel/m_DecideButton");
		GameServerFixture.RunUntilShown(YES);
		GameServerFixture.Tap(YES);
		GameServerFixture.RunUntil(() => ann.Param.Lv == 2);

		Assert.Equal(2, ann.Param.Lv);
		Assert.Equal(120L, ann.Param.Exp);
		Assert.Equal(10000L - 100L, GameSystem.Inst.UserDataMng.UserData.Gold);
		Assert.Equal(9, GameSystem.Inst.UserDataMng.GetItemNum(1));
	}
}
