namespace Star
{
	/// <summary>
	/// 部屋共通クラスのID.
	/// </summary>
	public enum eRoomComClassID
	{
		// UI操作.
		OpenUI = 2,     // 画面生成パケット.

		/// <summary>
		/// The IDs start at 2, so values 0 and 1 match no room class here.
		/// </summary>
		ActionPopup = 3,        // 選択できるアクションのポップアップを表示.

		ModelChange = 4,        // モデル切り替え.

		MoveEditMode = 5,       // 移動モード.
	}
}
