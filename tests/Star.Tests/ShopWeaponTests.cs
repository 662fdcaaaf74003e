using System.Linq;
using Galvitia;
using WWWTypes;
using Xunit;

public class ShopWeaponTests
{
	// レシピ1 (1000 ゴールド, スターオア3個) で Star Blade を作る. 新規プレイヤーの武器は初期武器だけなので, 強化と売却はこれを使う.
	private static PlayerWeapon MakeStarBlade()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		var made = GameServerFixture.Send(cb => PlayerRequest.Weaponmake(1, cb), p => PlayerResponse.Weaponmake(p));
		return made.managedWeapons.Single(w => w.weaponId == 1100);
	}

	// 武器強化: ボーナス素材のスターオア2個で 300 x 2 x 1.5 = 900 の経験値, Lv1 の代金 50 x 2, WeaponExpDB の 50+75+...+200 = 875 で Lv8.
	[Fact]
	public void UpgradeWithTwoBonusOresIsStoredAsTheGameSimulatesIt()
	{
		PlayerWeapon blade = MakeStarBlade();

		var up = GameServerFixture.Send(cb => PlayerRequest.Weaponupgrade(blade.managedWeaponId, "2", "2", cb), p => PlayerResponse.Weaponupgrade(p));

		Assert.Equal(ResultCode.SUCCESS, up.GetResult());
		Assert.Equal(8, up.managedWeapon.level);
		Assert.Equal(900L, up.managedWeapon.exp);
		Assert.Equal(10000L - 1000L - 100L, up.gold);
		Assert.DoesNotContain(up.itemSummary, i => i.id == 2 && i.amount > 0);
	}

	// 武器売却: 売った武器は一覧から消え, WeaponListDB の売値 500 がゴールドに加わる.
	[Fact]
	public void SaleRemovesTheWeaponAndPaysItsPrice()
	{
		PlayerWeapon blade = MakeStarBlade();

		var sale = GameServerFixture.Send(cb => PlayerRequest.Weaponsale(blade.managedWeaponId.ToString(), cb), p => PlayerResponse.Weaponsale(p));

		Assert.Equal(ResultCode.SUCCESS, sale.GetResult());
		Assert.DoesNotContain(sale.managedWeapons, w => w.managedWeaponId == blade.managedWeaponId);
		Assert.Equal(10000L - 1000L + 500L, sale.player.gold);
	}

	// アイテム交換: レシピ1 (アップグレードシード5個で1000ゴールド) には残り回数がある (ShopManager は limitCount - totalTradeCount が0以下を売り切れとし, ボタンを押せなくする). 交換の回数は記録される.
	[Fact]
	public void TradeIsOpenAndItsCountIsStored()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		var recipe = GameServerFixture.Send(cb => ItemTradeRequest.Getrecipe(cb), p => ItemTradeResponse.Getrecipe(p)).itemTradeRecipes.Single(r => r.id == 1);
		Assert.True(recipe.limitCount - recipe.totalTradeCount > 0);

		var trade = GameServerFixture.Send(cb => ItemTradeRequest.Trade(1, 0, cb), p => ItemTradeResponse.Trade(p));

		Assert.Equal(ResultCode.SUCCESS, trade.GetResult());
		Assert.Equal(10000L + 1000L, trade.player.gold);
		Assert.Contains(trade.itemSummary, i => i.id == 1 && i.amount == 5);
		Assert.Equal(1, GameServerFixture.Send(cb => ItemTradeRequest.Getrecipe(cb), p => ItemTradeResponse.Getrecipe(p)).itemTradeRecipes.Single(r => r.id == 1).totalTradeCount);
	}
}
