namespace Star
{
	/// <summary>
	/// Self is 0, and the weapon sides follow left then right.
	/// </summary>
	public enum eSkillActionEffectProjectileStartPosType
	{
		/// <summary>
		/// キャラ本体.
		/// </summary>
		Self = 0,

		/// <summary>
		/// 武器左.
		/// </summary>
		WeaponLeft,

		/// <summary>
		/// 武器右.
		/// </summary>
		WeaponRight,
	}
}
