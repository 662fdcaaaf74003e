/// <summary>
/// Builds request objects for support-character endpoints: posting a whole array, posting a name
/// for one managed id, and fetching all. Each method creates a Galvitia.MeigewwwParam, calls Init
/// with a path, method and optional callback, adds values and returns it. Each action has a typed
/// overload and a loose overload whose path, method and keys match.
/// </summary>
public static class SupportcharacterRequest
{
	public static Galvitia.MeigewwwParam Set( SupportcharacterRequestTypes.Set param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/character/support/set_all", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		// The whole supportCharacters array goes under a single key to the set_all path, so each
		// call sends whatever array it is given in one request.
		wwwParam.Add( "supportCharacters", param.supportCharacters );
		
		return wwwParam;
	}

	public static Galvitia.MeigewwwParam Set( 
		WWWTypes.PlayerSupport[] supportCharacters,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/character/support/set_all", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "supportCharacters", supportCharacters );
		
		return wwwParam;
	}

	public static Galvitia.MeigewwwParam Setname( SupportcharacterRequestTypes.Setname param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/character/support/set_name", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		// managedSupportId is added before name. The loose overload takes the id as a long and the
		// name as a string.
		wwwParam.Add( "managedSupportId", param.managedSupportId );
		wwwParam.Add( "name", param.name );
		
		return wwwParam;
	}

	public static Galvitia.MeigewwwParam Setname( 
		long managedSupportId,
		string name,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/character/support/set_name", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "managedSupportId", managedSupportId );
		wwwParam.Add( "name", name );
		
		return wwwParam;
	}

	/// <summary>
	/// param is not read, so it may be null, and no values are added.
	/// </summary>
	public static Galvitia.MeigewwwParam GetAll( SupportcharacterRequestTypes.GetAll param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/character/support/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		return wwwParam;
	}

	public static Galvitia.MeigewwwParam GetAll( 
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/character/support/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		return wwwParam;
	}

}
