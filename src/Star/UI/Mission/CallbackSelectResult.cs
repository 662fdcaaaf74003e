namespace Star.UI.Mission
{
	/// <summary>
	/// ポップアップで選ばれたボタンを返す
	/// </summary>
	public delegate void CallbackSelectResult(int result);
}
