namespace Star
{
	/// <summary>
	/// スケジュールセグメントの種別.
	/// </summary>
	public enum eScheduleSegName
	{
		// ルーム.
		Sleep,      // 睡眠を取ります.
		/// <summary>
		/// Values follow declaration order from 0, with System last at 4.
		/// </summary>
		Room,       // ルームで過ごします.
		Office,     // 事務所で過ごします.
		Buf,         // 特殊. 

		// システム.
		System,     // 進行システム.
	}
}
