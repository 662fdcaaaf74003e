namespace Star
{
	/// <summary>
	/// Values run 0 to 2 in declaration order.
	/// </summary>
	public enum eSkillActionWeaponThrowPosType
	{
		/// <summary>
		/// 自身.
		/// </summary>
		Self = 0,

		/// <summary>
		/// [技対象]の対象.
		/// </summary>
		SkillTarget_Tgt,

		/// <summary>
		/// [星座の加護対象]の対象の陣営の中心.
		/// </summary>
		PartyCenter_Tgt,
	}
}
