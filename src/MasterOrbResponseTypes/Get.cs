namespace MasterOrbResponseTypes
{
	/// <summary>
	/// マスターオーブ取得
	/// </summary>
	public class Get : CommonResponseTypes.CommonResponse
	{
	}
}
