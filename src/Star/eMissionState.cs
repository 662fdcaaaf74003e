namespace Star
{
	public enum eMissionState
	{
		/// <summary>
		/// The states run in order, from not open, to ready, to showing the effect, to complete.
		/// </summary>
		Non,        // ミッション未開放.
		PreComp,    // ミッション達成準備完了.
		PreView,    // ミッション達成準備演出.
		Comp,       // ミッション達成.
	}
}
