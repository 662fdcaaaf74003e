namespace Star
{
	/// <summary>
	/// 部屋オブジェクトのイベントタイプ.
	/// </summary>
	public enum eRoomObjectEventType
	{
		/// <summary>
		/// Minus one marks no event, so Lift is 0 and the rest follow in order.
		/// </summary>
		None = -1,

		Lift,        // 持ち上げる.
		Sit,        // 座る.
		Sleep,      // 寝る.
		PlayAnime,  // アニメ再生
		TriggerChange,  //表示状態.
		SitBook,    // 本を読み.
		WallLook,   // 壁掛けを見る.
		PCPlay,     // ゲームをする,
		Water,      // 水飲み.
		Machine,    // 洗濯をする.
		Coffee,     // コーヒーを淹れる.
		/// <summary>
		/// Members without a comment still take the next value in order.
		/// </summary>
		TeacherDesk,
		WhiteBoard,
		Humidifier, // 加湿器.
		StandLight, // スタンドライト.
		FishBowl,   //金魚鉢.
		DeskSit,    //机椅子を見る.
		MFP,        //複合機.
		WaterSever, //ウォーターサーバー.
		PraWater,   //らんき加湿器.
		BookShelf, //本棚.
		Killme_A,
		XmasCake_A,
		XmasTree_A,
		/// <summary>
		/// Values are assigned by position, so a new event type goes at the end to keep stored
		/// values valid.
		/// </summary>
		PreDeskSit,
	}
}
