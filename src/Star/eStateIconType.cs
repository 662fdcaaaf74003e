namespace Star
{
	/// <summary>
	/// 表示ステート種別.
	/// </summary>
	public enum eStateIconType
	{
		/// <summary>
		/// None is 0, so the icons start at 1.
		/// </summary>
		None = 0,

		// 状態異常.
		Confusion,  // 混乱.
		Paralysis,  // 麻痺.
		Poison,     // 毒.
		Bearish,    // 弱体化.
		Sleep,      // 睡眠.
		Unhappy,    // 不幸.
		Silence,    // 沈黙.
		Isolation, // 孤立.
		/// <summary>
		/// Regene sits right after the ailments, which shifts every value after it by one compared
		/// with ePopUpStateIconType.
		/// </summary>
		Regene, // 毎ターン回復.

		// ステータス変化.
		StatusAtkUp,
		StatusMgcUp,
		StatusDefUp,
		StatusMDefUp,
		StatusSpdUp,
		StatusLuckUp,

		StatusAtkDown,
		StatusMgcDown,
		StatusDefDown,
		StatusMDefDown,
		StatusSpdDown,
		StatusLuckDown,

		/// <summary>
		/// The element order here is Fire, Wind, Earth, Water, which differs from eElementType, so
		/// an element value cannot be added as an offset.
		/// </summary>
		ElementFireUp,
		ElementWindUp,
		ElementEarthUp,
		ElementWaterUp,
		ElementMoonUp,
		ElementSunUp,

		/// <summary>
		/// The down icons repeat the same element order as the up icons.
		/// </summary>
		ElementFireDown,
		ElementWindDown,
		ElementEarthDown,
		ElementWaterDown,
		ElementMoonDown,
		ElementSunDown,

		StateAbnormalDisable,       // 状態異常無効付与.
		StateAbnormalAdditionalProbabilityUp,   // 状態異常付与確率UP.
		StateAbnormalAdditionalProbabilityDown, // 状態異常付与確率DOWN.

		WeakElementBonus,           // 属性による増幅・減衰倍率変化.

		NextAtkUp,                  // 次の効果得意ボーナス.
		NextMgcUp,                  // 次の魔法技ボーナス.
		NextCritical,               // クリティカル発動.
		Barrier,                    // バリア.
		ChainBonusUp,               // 連撃倍率アップ.

		/// <summary>
		/// Recast and charge icons are not listed here.
		/// </summary>
		HateUp,     // ヘイトが上昇.
		HateDown,       // ヘイトが減少.


		/// <summary>
		/// Num is the count of icons, None included.
		/// </summary>
		Num,
	}
}
