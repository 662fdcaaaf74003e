namespace Star
{
	/// <summary>
	/// 座標参照タイプ.
	/// </summary>
	public enum eSkillActionLocatorType
	{
		/// <summary>
		/// Origin is minus one, so it sits below every locator on the character or weapon.
		/// </summary>
		Origin = -1,	// 足元.

		/// <summary>
		/// Body and WpnTop both equal 0, so the two share one value.
		/// </summary>
		Body = 0,

		WpnTop = 0,     // 武器上部.
		WpnCenter = 1,  // 武器中部.
		WpnBottom = 2,  // 武器下部.
	}
}
