/// <summary>
/// Builds POST requests for tutorial endpoints. Each method creates a Galvitia.MeigewwwParam,
/// initialises it with a path and an optional callback, adds stepCode and returns it.
/// </summary>
public static class TUTORIALRequest
{
	public static Galvitia.MeigewwwParam Add( TUTORIALRequestTypes.Add param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		// Add and SetParty both send stepCode as their only value, so the path alone decides which
		// endpoint receives it.
		wwwParam.Init( "player/tutorial/step/add", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "stepCode", param.stepCode );
		
		return wwwParam;
	}

	public static Galvitia.MeigewwwParam Add( 
		int stepCode,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/tutorial/step/add", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "stepCode", stepCode );
		
		return wwwParam;
	}

	/// <summary>
	/// パーティ編成
	/// </summary>
	public static Galvitia.MeigewwwParam SetParty( TUTORIALRequestTypes.SetParty param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/tutorial/party/set", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		// The typed overload reads param.stepCode, so param must be non-null. The loose overload
		// takes stepCode as an int.
		wwwParam.Add( "stepCode", param.stepCode );
		
		return wwwParam;
	}

	/// <summary>
	/// パーティ編成
	/// </summary>
	public static Galvitia.MeigewwwParam SetParty( 
		int stepCode,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/tutorial/party/set", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "stepCode", stepCode );
		
		return wwwParam;
	}

}
