using Star;
using Star.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
	[Fact]
	public void StaminaRefillWithADrinkAndWithGemsIsStoredAsTheShopShowsIt()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		UserData user = GameSystem.Inst.UserDataMng.UserData;
		int stamina = user.Stamina.GetValue(), max = user.Stamina.GetValueMax();
		long gem = user.LimitedGem;
		Assert.True(stamina < 8);

		// as the quest confirmation opens it when stamina is short
		StaminaShopPlayer.Inst.Open(1, null);
		GameServerFixture.RunUntil(() => Object.FindObjectOfType<StaminaShopUI>() != null && !GameSystem.Inst.InputBlock.IsBlockInput());
		StaminaShopUI ui = Object.FindObjectOfType<StaminaShopUI>();

		// the drink (item 3, half the maximum), then gems (10, the maximum), each picked and confirmed
		foreach (int item in new[] { 3, -1 })
		{
			int before = user.Stamina.GetValue();
			ui.OnClickRecipeButtonCallBack(item, 1);
			ui.OnConfirmCallBack(item, 1);
			GameServerFixture.RunUntil(() => user.Stamina.GetValue() != before);
		}
		Assert.Equal(stamina + max / 2 + max, user.Stamina.GetValue());
		Assert.Equal(0, GameSystem.Inst.UserDataMng.GetItemNum(3));
		Assert.Equal(gem - 10, user.LimitedGem);
	}

	[Fact]
	public void AStaminaShopOpenedAgainWhileItLoadsShowsOnceAndClosesAway()
	{
		GameServerFixture.SignUpAndLogIn("Alice");

		// a second tap on the quest's start while the shop's scene comes in
		StaminaShopPlayer.Inst.Open(1, null);
		GameServerFixture.RunUntil(() => Object.FindObjectOfType<StaminaShopUI>() != null);
		StaminaShopPlayer.Inst.Open(1, null);
		GameServerFixture.RunUntil(() => Object.FindObjectOfType<StaminaShopUI>() != null && !GameSystem.Inst.InputBlock.IsBlockInput());
		Assert.Single(Object.FindObjectsOfType<StaminaShopUI>());

		Object.FindObjectOfType<StaminaShopUI>().OnCloseButtonCallBack();
		GameServerFixture.RunUntil(() => !StaminaShopPlayer.Inst.IsOpen());
		Assert.Empty(Object.FindObjectsOfType<StaminaShopUI>());
	}

	[Fact]
	public void AGemPurchaseThatTheBillingDeclinesShowsItsErrorAndAddsNoGems()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		UserData user = GameSystem.Inst.UserDataMng.UserData;
		long gem = user.Gem;

		// as the retry window opens it when gems are short; a new player first gives an age
		GemShopPlayer.Inst.Open(0, null);
		GameServerFixture.RunUntilShown("GemShopUI");
		GameServerFixture.Call("GemShopUI", "OnClickAgeButton 2");
		GameServerFixture.RunUntilShown("GemShopUI/m_Scroll/m_Content/m_RecipeItem(Clone)");
		GameServerFixture.Tap("GemShopUI/m_Scroll/m_Content/m_RecipeItem(Clone)");

		// the billing stand-in answers unpaid: the store shows the billing's error and nothing is bought
		GameServerFixture.RunUntilShown("GameSystem/m_CommonMessageWindow/m_OKButton");
		Assert.Equal("The payment was declined.", GameServerFixture.Find("GameSystem/m_CommonMessageWindow/m_MessageText").GetComponent<Text>().text);
		Assert.Equal(InAppPurchaser.PurchaseState.Failure, InAppPurchaser.Inst.GetPurchaseState());
		Assert.Equal(gem, user.Gem);
		Assert.Equal("300", GameServerFixture.Find("GemShopUI/m_HaveNumText").GetComponent<Text>().text);
		Assert.Empty(GameSystem.Inst.StoreMng.GetPurchaseLogs());
	}
}
