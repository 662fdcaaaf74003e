namespace Star
{
	/// <summary>
	/// 全てのGameStateMainに共通するステート
	/// </summary>
	public enum eCommonState
	{
		Final = int.MaxValue - 1,
	}
}
