namespace Star
{
	/// <summary>
	/// 定数.
	/// </summary>
	public static class ConstantParam
	{
		public enum Id
		{
			/// <summary>
			/// 誰も(何も)いない枠のID.
			/// </summary>
			NO_ONE = -1,
		}
	}
}
