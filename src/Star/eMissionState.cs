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

		// 古い呼び名 (MissionDummyServerApi, MissionFuncSystem, MissionPopUpWindow が使う).
		View = Non,         // 表示中で未達成.
		Hide = Non,         // 一覧で達成準備の後に並べる未達成.
		ListUp = PreComp,   // これ以降は達成済み扱い.
	}
}
