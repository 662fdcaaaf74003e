namespace ADVRequestTypes
{

	/// <summary>
	/// Add用引数
	/// </summary>
	public class Add
	{
		/// <summary>
		/// アドベンチャーID
		/// </summary>
		public string advId;

		/// <summary>
		/// step番号
		/// </summary>
		public int stepCode;
	}
}
