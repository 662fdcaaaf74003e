/// <summary>
/// Builds request objects for store endpoints: the store listing, purchase posts for two platforms,
/// per-item payload lookups and the purchase history. Each method creates a Galvitia.MeigewwwParam,
/// initialises it with a path, a GET or POST method and an optional callback, adds values and
/// returns it. Overloads come in pairs: one reads a STORERequestTypes object and the other takes
/// arguments directly, and both use the same path, method and keys.
/// </summary>
public static class STORERequest
{
	/// <summary>
	/// ストアトップページ情報を取得する
	/// </summary>
	public static Galvitia.MeigewwwParam GetAll( STORERequestTypes.GetAll param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		// platform and env are plain ints added as given, and nothing here checks their range.
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/store/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		wwwParam.Add( "platform", param.platform );
		wwwParam.Add( "env", param.env );
		
		return wwwParam;
	}

	/// <summary>
	/// ストアトップページ情報を取得する
	/// </summary>
	public static Galvitia.MeigewwwParam GetAll( 
		int platform,
		int env,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/store/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		wwwParam.Add( "platform", platform );
		wwwParam.Add( "env", env );
		
		return wwwParam;
	}

	/// <summary>
	/// 購入
	/// </summary>
	public static Galvitia.MeigewwwParam PurchaseAppStore( STORERequestTypes.PurchaseAppStore param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		// Only receipt is sent for the app_store path. The string goes to Add without any check,
		// so an empty or null receipt is passed along as is.
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/store/app_store/purchase", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "receipt", param.receipt );
		
		return wwwParam;
	}

	/// <summary>
	/// 購入
	/// </summary>
	public static Galvitia.MeigewwwParam PurchaseAppStore( 
		string receipt,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/store/app_store/purchase", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "receipt", receipt );
		
		return wwwParam;
	}

	/// <summary>
	/// GooglePlay支払い情報通知
	/// </summary>
	public static Galvitia.MeigewwwParam PurchaseGooglePlay( STORERequestTypes.PurchaseGooglePlay param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		// The google_play purchase differs from the app_store one by also sending signature, which
		// is added after receipt.
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/store/google_play/purchase", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "receipt", param.receipt );
		wwwParam.Add( "signature", param.signature );
		
		return wwwParam;
	}

	/// <summary>
	/// GooglePlay支払い情報通知
	/// </summary>
	public static Galvitia.MeigewwwParam PurchaseGooglePlay( 
		string receipt,
		string signature,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		// receipt and signature are strings passed straight through. The keys must stay receipt
		// and signature to match the typed overload.
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/store/google_play/purchase", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "receipt", receipt );
		wwwParam.Add( "signature", signature );
		
		return wwwParam;
	}

	/// <summary>
	/// GooglePlay ストアデータ取得
	/// </summary>
	public static Galvitia.MeigewwwParam GetGooglePayload( STORERequestTypes.GetGooglePayload param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		// The two payload lookups share the key id and an int argument, and they differ only in
		// the app_store or google_play path segment.
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/store/google_play/payload", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		wwwParam.Add( "id", param.id );
		
		return wwwParam;
	}

	/// <summary>
	/// GooglePlay ストアデータ取得
	/// </summary>
	public static Galvitia.MeigewwwParam GetGooglePayload( 
		int id,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/store/google_play/payload", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		// id is an int in this overload and is added without a range check.
		wwwParam.Add( "id", id );
		
		return wwwParam;
	}

	/// <summary>
	/// AppStoreプロダクト名取得
	/// </summary>
	public static Galvitia.MeigewwwParam GetApplePayload( STORERequestTypes.GetApplePayload param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/store/app_store/payload", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		// param.id is read here, so a null param throws.
		wwwParam.Add( "id", param.id );
		
		return wwwParam;
	}

	/// <summary>
	/// AppStoreプロダクト名取得
	/// </summary>
	public static Galvitia.MeigewwwParam GetApplePayload( 
		int id,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/store/app_store/payload", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		wwwParam.Add( "id", id );
		
		return wwwParam;
	}

	/// <summary>
	/// 購入履歴取得
	/// </summary>
	public static Galvitia.MeigewwwParam GetPurchaseLog( STORERequestTypes.GetPurchaseLog param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		// The purchase log sends no values. Its path is player/store/purchase/get_all, which is
		// not under a platform segment.
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/store/purchase/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		return wwwParam;
	}

	/// <summary>
	/// 購入履歴取得
	/// </summary>
	public static Galvitia.MeigewwwParam GetPurchaseLog( 
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/store/purchase/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		return wwwParam;
	}

}
