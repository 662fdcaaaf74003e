namespace MISSIONRequestTypes
{

	/// <summary>
	/// GetAll用引数
	/// </summary>
	public class GetAll
	{
	}

	/// <summary>
	/// Refresh用引数
	/// </summary>
	public class Refresh
	{
	}
}
