namespace FriendRequestTypes
{

	/// <summary>
	/// Propose用引数
	/// </summary>
	public class Propose
	{
		/// <summary>
		/// 目標のプレイヤーID
		/// </summary>
		public long targetPlayerId;
	}

	/// <summary>
	/// Accept用引数
	/// </summary>
	public class Accept
	{
		/// <summary>
		/// 管理フレンドID
		/// </summary>
		public long managedFriendId;
	}

	/// <summary>
	/// Refuse用引数
	/// </summary>
	public class Refuse
	{
		/// <summary>
		/// 管理フレンドID
		/// </summary>
		public long managedFriendId;
	}

	/// <summary>
	/// Cancel用引数
	/// </summary>
	public class Cancel
	{
		/// <summary>
		/// 管理フレンドID
		/// </summary>
		public long managedFriendId;
	}

	/// <summary>
	/// Terminate用引数
	/// </summary>
	public class Terminate
	{
		/// <summary>
		/// 管理フレンドID
		/// </summary>
		public long managedFriendId;
	}

	/// <summary>
	/// Search用引数
	/// </summary>
	public class Search
	{
		/// <summary>
		/// 作成したフレンドコード
		/// </summary>
		public string myCode;
	}

	/// <summary>
	/// GetAll用引数
	/// </summary>
	public class GetAll
	{
		/// <summary>
		/// 取得タイプ
		/// </summary>
		public int type;
	}
}
