namespace Star
{
	/// <summary>
	/// ステートの戻り値: Invalidなら今のステートを続ける.
	/// </summary>
	public enum eStateID
	{
		Invalid = GameStateBase.State.INVALID,
	}
}
