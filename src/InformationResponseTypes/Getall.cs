namespace InformationResponseTypes
{
	/// <summary>
	/// お知らせ一覧取得
	/// </summary>
	public class Getall : CommonResponseTypes.CommonResponse
	{
	}
}
