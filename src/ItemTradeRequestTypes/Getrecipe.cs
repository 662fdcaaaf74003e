namespace ItemTradeRequestTypes
{

	/// <summary>
	/// Getrecipe用引数
	/// </summary>
	public class Getrecipe
	{
	}
}
