/// <summary>
/// Builds request objects for room-object endpoints. Each one is a freshly created
/// Galvitia.MeigewwwParam, initialised with a path, a GET or POST method and an optional callback,
/// then filled with named values and returned. Every action has two overloads: one reads fields of
/// a RoomObjectRequestTypes object and the other takes the values directly. Within a pair the path,
/// method and keys match, so a change to one must be mirrored in the other. Player-owned operations
/// use paths under player/room_object, while GetList uses room_object/get_all.
/// </summary>
public static class RoomObjectRequest
{
	/// <summary>
	/// 背景アイテムを所持に追加
	/// </summary>
	public static Galvitia.MeigewwwParam Add( RoomObjectRequestTypes.Add param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		// This typed overload reads param for both keys, so a null param throws before anything is
		// returned.
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room_object/add", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		// The key strings are the names the values are sent under, so renaming one here changes
		// the request and not just this code.
		wwwParam.Add( "roomObjectId", param.roomObjectId );
		wwwParam.Add( "amount", param.amount );
		
		return wwwParam;
	}

	/// <summary>
	/// 背景アイテムを所持に追加
	/// </summary>
	public static Galvitia.MeigewwwParam Add( 
		string roomObjectId,
		string amount,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		// amount is taken as a string here and handed to Add as given, so any numeric formatting
		// is the caller's job.
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room_object/add", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "roomObjectId", roomObjectId );
		wwwParam.Add( "amount", amount );
		
		return wwwParam;
	}

	/// <summary>
	/// 背景アイテムを購入
	/// </summary>
	public static Galvitia.MeigewwwParam Buy( RoomObjectRequestTypes.Buy param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room_object/buy", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "roomObjectId", param.roomObjectId );
		wwwParam.Add( "amount", param.amount );
		// tryBargain is the only value Buy sends beyond the two keys that Add also sends. The two
		// methods target different paths.
		wwwParam.Add( "tryBargain", param.tryBargain );
		
		return wwwParam;
	}

	/// <summary>
	/// 背景アイテムを購入
	/// </summary>
	public static Galvitia.MeigewwwParam Buy( 
		string roomObjectId,
		string amount,
		int tryBargain,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room_object/buy", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "roomObjectId", roomObjectId );
		wwwParam.Add( "amount", amount );
		wwwParam.Add( "tryBargain", tryBargain );
		
		return wwwParam;
	}

	/// <summary>
	/// 所持背景アイテムを一覧取得
	/// </summary>
	public static Galvitia.MeigewwwParam GetAll( RoomObjectRequestTypes.GetAll param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		// param is not read, so it may be null, and this method adds no values.
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room_object/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		return wwwParam;
	}

	/// <summary>
	/// 所持背景アイテムを一覧取得
	/// </summary>
	public static Galvitia.MeigewwwParam GetAll( 
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room_object/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		return wwwParam;
	}

	/// <summary>
	/// 背景アイテムを所持から削除
	/// </summary>
	public static Galvitia.MeigewwwParam Remove( RoomObjectRequestTypes.Remove param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room_object/remove", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		// Remove sends only managedRoomObjectId, posted to the remove path.
		wwwParam.Add( "managedRoomObjectId", param.managedRoomObjectId );
		
		return wwwParam;
	}

	/// <summary>
	/// 背景アイテムを所持から削除
	/// </summary>
	public static Galvitia.MeigewwwParam Remove( 
		long managedRoomObjectId,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		// This overload takes the id as a long, whereas the loose Sale overload takes the same key
		// as a string. Each overload hands its value to Add as given.
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room_object/remove", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "managedRoomObjectId", managedRoomObjectId );
		
		return wwwParam;
	}

	/// <summary>
	/// 背景アイテムを売却する
	/// </summary>
	public static Galvitia.MeigewwwParam Sale( RoomObjectRequestTypes.Sale param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room_object/sale", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		// Sale sends the same single key as Remove but posts it to the sale path.
		wwwParam.Add( "managedRoomObjectId", param.managedRoomObjectId );
		
		return wwwParam;
	}

	/// <summary>
	/// 背景アイテムを売却する
	/// </summary>
	public static Galvitia.MeigewwwParam Sale( 
		string managedRoomObjectId,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room_object/sale", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "managedRoomObjectId", managedRoomObjectId );
		
		return wwwParam;
	}

	/// <summary>
	/// 背景オブジェクトを一覧取得
	/// </summary>
	public static Galvitia.MeigewwwParam GetList( RoomObjectRequestTypes.GetList param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		// Unlike GetAll, this path has no player prefix, so it targets room_object/get_all rather
		// than player/room_object/get_all. No values are added, and param is ignored.
		wwwParam.Init( "room_object/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		return wwwParam;
	}

	/// <summary>
	/// 背景オブジェクトを一覧取得
	/// </summary>
	public static Galvitia.MeigewwwParam GetList( 
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "room_object/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		return wwwParam;
	}

	public static Galvitia.MeigewwwParam Limitadd( RoomObjectRequestTypes.Limitadd param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room_object/limit/add", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		// This method posts a single integer under num to the limit/add path. param must be
		// non-null because num is read from it.
		wwwParam.Add( "num", param.num );
		
		return wwwParam;
	}

	public static Galvitia.MeigewwwParam Limitadd( 
		int num,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/room_object/limit/add", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "num", num );
		
		return wwwParam;
	}

}
