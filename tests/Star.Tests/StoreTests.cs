using System.Collections.Generic;
using Galvitia;
using Star;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
	[Fact]
	public void StaminaRefillWithADrinkAndWithGemsIsStoredAsTheShopShowsIt()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		var before = GameServerFixture.Send(cb => PlayerRequest.Getall(cb), p => PlayerResponse.Getall(p)).player;
		Assert.True(before.stamina < 8);

		// as StaminaShopPlayer sends them: type 2 with the drink (item 3, half the maximum), then type 1 with gems (10, the maximum)
		var drink = GameServerFixture.Send(cb => PlayerRequest.Staminaadd(2, 1, 3, cb), p => PlayerResponse.Staminaadd(p));
		Assert.Equal(before.stamina + before.staminaMax / 2, drink.player.stamina);
		Assert.DoesNotContain(drink.itemSummary, i => i.id == 3 && i.amount > 0);
		var gem = GameServerFixture.Send(cb => PlayerRequest.Staminaadd(1, 1, -1, cb), p => PlayerResponse.Staminaadd(p));
		Assert.Equal(drink.player.stamina + before.staminaMax, gem.player.stamina);
		Assert.Equal(before.limitedGem - 10, gem.player.limitedGem);

		var after = GameServerFixture.Send(cb => PlayerRequest.Getall(cb), p => PlayerResponse.Getall(p)).player;
		Assert.Equal(gem.player.stamina, after.stamina);
	}

	[Fact]
	public void RetryIsRefusedWhenGemsAreShort()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		GameServerFixture.Send(cb => GachaRequest.Draw(1, (int)GachaDefine.ePlayType.Gem10, -1, false, cb), p => GachaResponse.Draw(p));
		GameServerFixture.Send(cb => GachaRequest.Draw(1, (int)GachaDefine.ePlayType.Gem1, -1, false, cb), p => GachaResponse.Draw(p));
		var last = GameServerFixture.Send(cb => GachaRequest.Draw(1, (int)GachaDefine.ePlayType.Gem1, -1, false, cb), p => GachaResponse.Draw(p));
		Assert.Equal(0L, last.player.limitedGem + last.player.unlimitedGem);
		var add = GameServerFixture.Send(cb => PlayerRequest.Questlogadd(0, 1100020, -1, -1, "", cb), p => PlayerResponse.Questlogadd(p));

		var retry = GameServerFixture.Send(cb => PlayerRequest.Questlogretry(add.orderReceiveId, "", cb),
			p => PlayerResponse.Questlogretry(p, ResponseCommon.DialogType.None, new List<WWWTypes.ResultCode> { WWWTypes.ResultCode.GEM_IS_SHORT }));
		Assert.Equal((int)WWWTypes.ResultCode.GEM_IS_SHORT, retry.resultCode);
	}

	[Fact]
	public void GemPurchaseIsDeclinedByTheBillingStandIn()
	{
		EngineLoop.Reset();
		InAppPurchaser iap = null;
		EngineLoop.RegisterScene("Store", () =>
		{
			new GameObject("GameSystem").AddComponent<GameSystem>();
			iap = new GameObject("InAppPurchaser").AddComponent<InAppPurchaser>();
		});
		EngineLoop.LoadFirstScene("Store");
		EngineLoop.Step(2);

		iap.AddProducts(new List<string> { "gem_120" });
		Assert.Equal(InAppPurchaser.eInitializeResult.SUCCESS, iap.InitializeResult);
		iap.Purchase("gem_120", "payload");

		Assert.Equal(InAppPurchaser.PurchaseState.Failure, iap.GetPurchaseState());
		Assert.Equal(PurchaseFailureReason.PaymentDeclined, iap.GetErrorReason());
		Assert.Equal(string.Empty, iap.GetReceiptAndroid());
	}
}
