/// <summary>
/// Builds request objects for the player's rooms: posting arrangement data, fetching rooms,
/// removing one, and setting or reading the active room. Each method makes a new
/// Galvitia.MeigewwwParam, calls Init with a path, method and optional callback, adds named values,
/// and returns it. Each action comes as a typed-parameter overload and a loose-argument overload,
/// and the two yield the same path, method and keys.
/// </summary>
public static class RoomRequest
{
	/// <summary>
	/// 部屋配置保存
	/// </summary>
	public static Galvitia.MeigewwwParam Set( RoomRequestTypes.Set param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		// Set adds four keys in a fixed order: managedRoomId, floorId, groupId, then arrangeData.
		// Both overloads keep that order.
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room/set", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "managedRoomId", param.managedRoomId );
		wwwParam.Add( "floorId", param.floorId );
		wwwParam.Add( "groupId", param.groupId );
		// arrangeData is passed to Add as the whole array object, so how it is encoded is up to
		// MeigewwwParam.Add.
		wwwParam.Add( "arrangeData", param.arrangeData );
		
		return wwwParam;
	}

	/// <summary>
	/// 部屋配置保存
	/// </summary>
	public static Galvitia.MeigewwwParam Set( 
		long managedRoomId,
		int floorId,
		int groupId,
		WWWTypes.PlayerRoomArrangement[] arrangeData,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room/set", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "managedRoomId", managedRoomId );
		wwwParam.Add( "floorId", floorId );
		wwwParam.Add( "groupId", groupId );
		// The loose overload types arrangeData as WWWTypes.PlayerRoomArrangement[], and a null or
		// empty array is passed to Add without any check here.
		wwwParam.Add( "arrangeData", arrangeData );
		
		return wwwParam;
	}

	/// <summary>
	/// プレイヤーの所持している部屋を呼び出し
	/// </summary>
	public static Galvitia.MeigewwwParam GetAll( RoomRequestTypes.GetAll param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		// Although GetAll uses GET, it sends three values: playerId, floorId and groupId. All
		// three are read from param, so param must be non-null.
		wwwParam.Add( "playerId", param.playerId );
		wwwParam.Add( "floorId", param.floorId );
		wwwParam.Add( "groupId", param.groupId );
		
		return wwwParam;
	}

	/// <summary>
	/// プレイヤーの所持している部屋を呼び出し
	/// </summary>
	public static Galvitia.MeigewwwParam GetAll( 
		long playerId,
		int floorId,
		int groupId,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		wwwParam.Add( "playerId", playerId );
		wwwParam.Add( "floorId", floorId );
		wwwParam.Add( "groupId", groupId );
		
		return wwwParam;
	}

	/// <summary>
	/// 部屋を削除する
	/// </summary>
	public static Galvitia.MeigewwwParam Remove( RoomRequestTypes.Remove param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room/remove", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		// Remove sends the single key managedRoomId, posted to player/room/remove.
		wwwParam.Add( "managedRoomId", param.managedRoomId );
		
		return wwwParam;
	}

	/// <summary>
	/// 部屋を削除する
	/// </summary>
	public static Galvitia.MeigewwwParam Remove( 
		long managedRoomId,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room/remove", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "managedRoomId", managedRoomId );
		
		return wwwParam;
	}


	/// <summary>
	/// Setactiveroom posts the same managedRoomId key as Remove but to player/room/active/set. The
	/// loose overload takes the id as a long.
	/// </summary>
	public static Galvitia.MeigewwwParam Setactiveroom( RoomRequestTypes.Setactiveroom param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room/active/set", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "managedRoomId", param.managedRoomId );
		
		return wwwParam;
	}

	public static Galvitia.MeigewwwParam Setactiveroom( 
		long managedRoomId,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room/active/set", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "managedRoomId", managedRoomId );
		
		return wwwParam;
	}

	/// <summary>
	/// Getactiveroom adds no values and never reads param, so both overloads build the same GET
	/// request.
	/// </summary>
	public static Galvitia.MeigewwwParam Getactiveroom( RoomRequestTypes.Getactiveroom param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room/active/get", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		return wwwParam;
	}

	public static Galvitia.MeigewwwParam Getactiveroom( 
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room/active/get", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		return wwwParam;
	}

}
