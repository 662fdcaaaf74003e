namespace MasterOrbResponseTypes
{
	/// <summary>
	/// マスターオーブ一覧取得
	/// </summary>
	public class Getall : CommonResponseTypes.CommonResponse
	{
	}
}
