namespace TIPRequestTypes
{

	/// <summary>
	/// Add用引数
	/// </summary>
	public class Add
	{
		/// <summary>
		/// TIPID
		/// </summary>
		public string tipId;
	}
}
