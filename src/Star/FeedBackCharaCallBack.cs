namespace Star
{
	/// <summary>フィールドのキャラの状態変化の通知</summary>
	public delegate void FeedBackCharaCallBack(eCallBackType ftype, FieldObjHandleChara pbase);
}
