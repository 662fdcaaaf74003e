namespace SGNFWWWTypes.CommonResponseTypes
{
	/// <summary>
	/// 共通レスポンス (CommonResponseTypes.CommonResponse と同じ形)
	/// </summary>
	public class CommonResponse : global::CommonResponseTypes.CommonResponse
	{
	}
}
