namespace SupportcharacterRequestTypes
{

	/// <summary>
	/// Set用引数
	/// </summary>
	public class Set
	{
		/// <summary>
		/// サポーターキャラクター
		/// </summary>
		public WWWTypes.PlayerSupport[] supportCharacters;
	}

	/// <summary>
	/// Setname用引数
	/// </summary>
	public class Setname
	{
		/// <summary>
		/// 管理サポーターID
		/// </summary>
		public long managedSupportId;

		/// <summary>
		/// 名前
		/// </summary>
		public string name;
	}

	/// <summary>
	/// GetAll用引数
	/// </summary>
	public class GetAll
	{
	}
}
