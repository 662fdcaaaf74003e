namespace ItemResponseTypes
{
	/// <summary>
	/// アイテム取得
	/// </summary>
	public class Get : CommonResponseTypes.CommonResponse
	{
	}
}
