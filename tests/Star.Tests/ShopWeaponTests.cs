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
}
