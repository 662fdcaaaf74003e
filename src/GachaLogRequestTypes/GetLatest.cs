namespace GachaLogRequestTypes
{

	/// <summary>
	/// GetLatest用引数
	/// </summary>
	public class GetLatest
	{
	}
}
