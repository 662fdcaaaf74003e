namespace RoomObjectRequestTypes
{

	/// <summary>
	/// Add用引数
	/// </summary>
	public class Add
	{
		/// <summary>
		/// 家具オブジェクトID
		/// </summary>
		public string roomObjectId;

		/// <summary>
		/// アイテムの個数
		/// </summary>
		public string amount;
	}

	/// <summary>
	/// Buy用引数
	/// </summary>
	public class Buy
	{
		/// <summary>
		/// 家具オブジェクトID
		/// </summary>
		public string roomObjectId;

		/// <summary>
		/// アイテムの個数
		/// </summary>
		public string amount;

		/// <summary>
		/// 値引き交渉するか
		/// </summary>
		public int tryBargain;
	}

	/// <summary>
	/// GetAll用引数
	/// </summary>
	public class GetAll
	{
	}

	/// <summary>
	/// Remove用引数
	/// </summary>
	public class Remove
	{
		/// <summary>
		/// 管理家具オブジェクトID
		/// </summary>
		public long managedRoomObjectId;
	}

	/// <summary>
	/// Sale用引数
	/// </summary>
	public class Sale
	{
		/// <summary>
		/// 管理家具オブジェクトID
		/// </summary>
		public string managedRoomObjectId;
	}

	/// <summary>
	/// GetList用引数
	/// </summary>
	public class GetList
	{
	}

	/// <summary>
	/// Limitadd用引数
	/// </summary>
	public class Limitadd
	{
		/// <summary>
		/// 追加する数
		/// </summary>
		public int num;
	}
}
