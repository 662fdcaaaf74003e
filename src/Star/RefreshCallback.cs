namespace Star
{
	/// <summary>
	/// ミッション一覧が更新された時に呼ばれる
	/// </summary>
	public delegate void RefreshCallback();
}
