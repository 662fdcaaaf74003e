namespace TownRequestTypes
{

	/// <summary>
	/// Set用引数
	/// </summary>
	public class Set
	{
		/// <summary>
		/// 管理拠点ID
		/// </summary>
		public long managedTownId;

		/// <summary>
		/// グリッドデータ
		/// </summary>
		public string gridData;
	}

	/// <summary>
	/// GetAll用引数
	/// </summary>
	public class GetAll
	{
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public long playerId;
	}

	/// <summary>
	/// Remove用引数
	/// </summary>
	public class Remove
	{
		/// <summary>
		/// 管理拠点ID
		/// </summary>
		public long managedTownId;
	}
}
