namespace Star
{
	/// <summary>
	/// 技効果の種類.
	/// </summary>
	public enum eSkillContentType
	{
		/// <summary>
		/// Attack is 0, and the rest follow in declaration order up to Num.
		/// </summary>
		Attack = 0,                         // 攻撃.

		Recover,                            // 回復.

		StatusChange,                       // ステータスの上昇・減衰.

		StatusChangeReset,                  // 技による上昇・減衰をリセット.

		Abnormal,                           // 状態異常.

		AbnormalRecover,                    // 状態異常回復.

		AbnormalDisable,                    // 状態異常無効付与.

		AbnormalAdditionalProbability,      // 状態異常付与率変更.

		ElementResist,                      // 属性による増減.

		ElementChange,                      // 属性変更.

		WeakElementBonus,                   // 属性による増幅・減衰補正.

		NextAttackUp,                       // 次の攻撃補正.

		NextAttackCritical,                 // 次の攻撃を強制発動.

		Barrier,                            // バリア.

		RecastChange,                       // リキャストをセットする.

		/// <summary>
		/// The gauge set and gauge rate changes sit next to each other.
		/// </summary>
		DorrivikJumpGaugeChange,              // キラジャンプゲージをセットする.

		DorrivikJumpGaugeCoef,				// キラジャンプ増加量を変更する.

		OrderChange,                        // 行動開始順を変更する.

		HateChange,                         // ヘイトを直接操作する.

		ChargeChange,                       // 必要クリティカル数の増加・減衰.

		/// <summary>
		/// The special entries come last, so new general types would go before them to keep the
		/// special values in place.
		/// </summary>
		ChainCoefChange,					// [Special]:やわらか3姉妹用 連撃倍率を変更する.

		Card,								// [Special]:かんな用 相手にカードを使用させる.

		StunRecover,						// [Special]:JM用 機械獣の行動スタンを回復させる.

		Regene,								// [Special]: Porca用. ステータス回復.  

		// 種類数.
		Num,
	}
}
