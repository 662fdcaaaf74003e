namespace Star
{
	/// <summary>
	/// リーダースキルの種類.
	/// </summary>
	public enum eLeaderSkillType
	{
		/// <summary>
		/// ステータスアップ.
		/// </summary>
		Status = 0,

		// リーダースキルの種類数.
		Num
	}
}
