/*
 * Keys for game-wide tuning values, numbered 0 to 28 with no gaps, so Max 29 is the count of keys.
 * Related settings sit in adjacent runs: three bonus and three probability entries for character
 * upgrades, the same for weapon upgrades, and Num, Amount, Max triples for holding limits.
 */
namespace Star
{
	public enum eStarDefineDB
	{
		UpgradeSameElementBonus = 0,        // レベルアップ属性ボーナス.
		/// <summary>
		/// The suffix _0 to _2 indexes each three-entry run here and in the weapon runs below.
		/// </summary>
		UpgradeBonus_0 = 1,					// レベルアップボーナス_0.
		UpgradeBonus_1 = 2,                 // レベルアップボーナス_1.
		UpgradeBonus_2 = 3,                 // レベルアップボーナス_2.
		UpgradeProbability_0 = 4,           // レベルアップ確率変動_0.
		UpgradeProbability_1 = 5,           // レベルアップ確率変動_1.
		UpgradeProbability_2 = 6,           // レベルアップ確率変動_2.
		WeaponUpgradeBonus_0 = 7,           // 武器強化ボーナス_0.
		WeaponUpgradeBonus_1 = 8,           // 武器強化ボーナス_1.
		WeaponUpgradeBonus_2 = 9,           // 武器強化ボーナス_2.
		WeaponUpgradeProbability_0 = 10,    // 武器強化確率変動_0.
		WeaponUpgradeProbability_1 = 11,    // 武器強化確率変動_1.
		WeaponUpgradeProbability_2 = 12,    // 武器強化確率変動_2.
		WeaponLimitExtendNum = 13,          // 武器所持限度伸び数.
		WeaponLimitExtendAmount = 14,       // 武器所持限度伸び量.
		WeaponLimitExtendMax = 15,          // 武器所持限度最大.
		RoomObjectLimitExtendNum = 16,      // 部屋アイテム所持限度伸び数.
		RoomObjectLimitExtendAmount = 17,   // 部屋アイテム所持限度伸び量.
		RoomObjectLimitExtendMax = 18,      // 部屋アイテム所持限度最大.
		BattleContinueAmount = 19,          // バトルコンティニュー必要な玉の数.
		ReduceBuildTimeTownFacilityAmount = 20,     // タウン建造時間短縮施設効果量.
		ReduceBuildTimeTownFacilityPeriod = 21,     // タウン建造時間短縮施設効果期間(分).
		StaminaAdditiveAmount = 22,         // 回復可能量の増加値.
		MonthlyPurchaseAmount_Under15 = 23, // 1ヶ月の課金上限金額（15歳未満）.
		MonthlyPurchaseAmount_From16To19 = 24,  // 1ヶ月の課金上限金額（16歳以上19歳未満）.
		/// <summary>
		/// This town facility triple follows the weapon and room object triples in pattern but sits
		/// apart at 25 to 27.
		/// </summary>
		TownFacilityLimitExtendNum = 25,    // タウン施設が増設されるキャラ数.
		TownFacilityLimitExtendAmount = 26, // タウン施設が増設される量.
		TownFacilityLimitExtendMax = 27,    // タウン施設所持数.
		UpgradeWeaponMaterialBonus = 28,    // 武器素材強化ボーナス.

		/// <summary>
		/// Entries added later must take 29 and move Max up.
		/// </summary>
		Max = 29
	}
}
