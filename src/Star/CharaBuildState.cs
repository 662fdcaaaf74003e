namespace Star
{
	/// <summary>フィールドのキャラの追加/削除/部屋替えの通知</summary>
	public delegate void CharaBuildState(eCharaBuildUp ftype, long fmanageid, int froomid);
}
