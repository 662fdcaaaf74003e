namespace RoomRequestTypes
{

	/// <summary>
	/// Set用引数
	/// </summary>
	public class Set
	{
		/// <summary>
		/// 管理ルームID
		/// </summary>
		public long managedRoomId;

		/// <summary>
		/// ルームの階
		/// </summary>
		public int floorId;

		/// <summary>
		/// ルームのグループ
		/// </summary>
		public int groupId;

		/// <summary>
		/// ルーム配置情報
		/// </summary>
		public WWWTypes.PlayerRoomArrangement[] arrangeData;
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

		/// <summary>
		/// ルームの階
		/// </summary>
		public int floorId;

		/// <summary>
		/// ルームのグループ
		/// </summary>
		public int groupId;
	}

	/// <summary>
	/// Remove用引数
	/// </summary>
	public class Remove
	{
		/// <summary>
		/// 管理ルームID
		/// </summary>
		public long managedRoomId;
	}

	/// <summary>
	/// Setactiveroom用引数
	/// </summary>
	public class Setactiveroom
	{
		/// <summary>
		/// 管理ルームID
		/// </summary>
		public long managedRoomId;
	}

	/// <summary>
	/// Getactiveroom用引数
	/// </summary>
	public class Getactiveroom
	{
	}
}
