namespace Star
{
	/// <summary>
	/// ステート表示アイコンの種類.
	/// </summary>
	public enum ePopUpStateIconType
	{
		/// <summary>
		/// None is 0, so the icon values start at 1 and come one after another.
		/// </summary>
		None,

		// 状態異常.
		Confusion,  // 混乱.
		/// <summary>
		/// These eight follow the same order as eStateAbnormal, one place higher because None is 0.
		/// </summary>
		Paralysis,  // 麻痺.
		Poison,     // 毒.
		Bearish,    // 弱体化.
		Sleep,      // 睡眠.
		Unhappy,    // 不幸.
		Silence,    // 沈黙.
		Isolation,  // 孤立.

		// ステータス変化.
		// up

		StatusAtkUp,    // [Atk_]

		/// <summary>
		/// The up icons keep the stat order Atk, Mgc, Def, MDef, Spd, Luck, and the down icons
		/// repeat it.
		/// </summary>
		StatusMgcUp,    // [Mgc_]

		StatusDefUp,    // [Def_]

		StatusMDefUp,   // [MDef_]

		StatusSpdUp,        // [Spd_]

		StatusLuckUp,       // [Luck_]


		// down

		StatusAtkDown,      // [Atk↓】

		/// <summary>
		/// Down icons start right after the last up icon, in the same stat order.
		/// </summary>
		StatusMgcDown,      // [Mgc↓】

		StatusDefDown,      // [Def↓】

		StatusMDefDown,     // [MDef↓】

		StatusSpdDown,      // [Spd↓】

		StatusLuckDown,     // [Luck↓】


		// up

		ElementFireUp,      // [火up]

		/// <summary>
		/// The element up icons follow eElementType order: Fire, Water, Earth, Wind, Moon, Sun.
		/// </summary>
		ElementWaterUp,     // [水up]

		ElementEarthUp,     // [地up]

		ElementWindUp,          // [風up]

		ElementMoonUp,          // [月up]

		ElementSunUp,       // [太陽up]

		// down

		ElementFireDown,        // [火down]

		/// <summary>
		/// The element down icons repeat the same element order as the up icons.
		/// </summary>
		ElementWaterDown,       // [水down]

		ElementEarthDown,       // [地down]

		ElementWindDown,        // [風down]

		ElementMoonDown,        // [月down]

		ElementSunDown,     // [太陽down]


		// 状態異常.

		StateAbnormalDisable,           // 状態異常無効付与.

		/// <summary>
		/// Up and Down sit next to each other and are chosen by the sign of the change.
		/// </summary>
		StateAbnormalAdditionalProbabilityUp,       // 状態異常付与確率UP.

		StateAbnormalAdditionalProbabilityDown,     // 状態異常付与確率DOWN.


		// 属性による増幅・減衰.

		WeakElementBonus,           // 属性による増幅・減衰倍率変化.


		// 攻撃による効果.

		NextAtkUp,          // 次の効果得意ボーナス.

		/// <summary>
		/// These values continue straight on from WeakElementBonus with no gap.
		/// </summary>
		NextMgcUp,          // 次の魔法技ボーナス.

		NextCritical,           // クリティカル発動.

		Barrier,                // バリア.

		ChainBonusUp,           // 連撃倍率アップ.


		// ターン制御.

		RecastUp,               // リキャスト数が短くなる.
		/// <summary>
		/// Recast, hate and charge each come as an up and down pair that sit together.
		/// </summary>
		RecastDown,             // リキャスト数が長くなる.


		// ヘイト制御.

		HateUp,                 // ヘイトが上昇.
		HateDown,               // ヘイトが減少.


		// クリティカル制御.

		ChargeCountUp,          // 必要クリティカルが減少.
		ChargeCountDown,        // 必要クリティカルが増加.

		/// <summary>
		/// Regene comes last here. In eStateIconType it sits right after the status ailments.
		/// </summary>
		Regene,         // 毎ターン回復.

		/// <summary>
		/// Num is the count of icons, None included.
		/// </summary>
		Num,
	}
}
