namespace Star
{
	/// <summary>フィールドの建物の状態変化の通知</summary>
	public delegate void FeedBackResultCallback(eCallBackType ftype, FieldObjHandleBuild pbase, bool fup);
}
