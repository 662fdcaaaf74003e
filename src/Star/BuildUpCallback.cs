namespace Star
{
	/// <summary>フィールドで建物が建った/置き換わった時の通知(ビルドポイント, オブジェクトID, 管理ID)</summary>
	public delegate void BuildUpCallback(int fbuildpoint, int fobjid, long fmanageid);
}
