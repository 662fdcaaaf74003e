namespace Star
{
	/// <summary>
	/// スキル消費タイミング.
	/// </summary>
	public enum eSkillTurnConsume
	{
		/// <summary>
		/// Always is 0, the default for unset data.
		/// </summary>
		Always = 0,     // [指定タイマー]が現れるたびに消費する.
		Self,			// 本人のターンにのみ消費する.
	}
}
