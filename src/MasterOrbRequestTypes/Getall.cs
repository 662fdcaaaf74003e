namespace MasterOrbRequestTypes
{

	/// <summary>
	/// Getall用引数
	/// </summary>
	public class Getall
	{
	}
}
