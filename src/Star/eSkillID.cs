namespace Star
{
	/// <summary>
	/// スキルID.
	/// </summary>
	public enum eSkillID
	{
		/// <summary>
		/// Zero is kept for player guard.
		/// </summary>
		PlayerGuard = 0,        // プレイヤー通常防御.
	}
}
