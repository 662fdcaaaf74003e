namespace TUTORIALRequestTypes
{

	/// <summary>
	/// Add用引数
	/// </summary>
	public class Add
	{
		/// <summary>
		/// step番号
		/// </summary>
		public int stepCode;
	}

	/// <summary>
	/// SetParty用引数
	/// </summary>
	public class SetParty
	{
		/// <summary>
		/// step番号
		/// </summary>
		public int stepCode;
	}
}
