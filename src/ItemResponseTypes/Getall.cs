namespace ItemResponseTypes
{
	/// <summary>
	/// アイテム一覧取得
	/// </summary>
	public class Getall : CommonResponseTypes.CommonResponse
	{
	}
}
