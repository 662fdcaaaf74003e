namespace Star
{
	/// <summary>
	/// 技対象タイプ.
	/// </summary>
	public enum eSkillTargetType
	{
		/// <summary>
		/// Self is 0. The target side and the own side each come as a single then all pair.
		/// </summary>
		Self = 0,   // 自身の単体を対象.

		TgtSingle,  // 相手を単体を対象.
		TgtAll,     // 相手を全体を対象.

		MySingle,   // 自分を単体を対象.
		MyAll,      // 自分を全体を対象.

		/// <summary>
		/// Num equals 5, the count of target types.
		/// </summary>
		Num
	}
}
