using Star;
using Star.UI;
using UnityEngine;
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
}
