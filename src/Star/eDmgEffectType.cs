namespace Star
{
	/// <summary>
	/// ダメージエフェクトタイプ.
	/// </summary>
	public enum eDmgEffectType
	{
		/// <summary>
		/// Minus one marks no damage effect, so valid types start at zero.
		/// </summary>
		None = -1,

		/// <summary>
		/// Player values come first. Enemy hit types follow from value 2 upward.
		/// </summary>
		PL_Single = 0,      // 単体攻撃.
		NORMAL = PL_Single,	// 通常(単体).
		PL_All,             // 全体攻撃.

		EN_Slash,           // 斬撃.
		EN_Blow,			// 打撃.
		EN_Bite,			// 牙.
		EN_Claw,			// 爪.
	}
}
