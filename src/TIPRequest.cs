/// <summary>
/// Builds a POST request to player/tutorial/tip/add that carries one string under tipId. Both
/// overloads create a new Galvitia.MeigewwwParam, initialise it with the optional callback and
/// return it.
/// </summary>
public static class TIPRequest
{
	public static Galvitia.MeigewwwParam Add( TIPRequestTypes.Add param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/tutorial/tip/add", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "tipId", param.tipId );
		
		return wwwParam;
	}

	public static Galvitia.MeigewwwParam Add( 
		string tipId,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/tutorial/tip/add", Galvitia.MeigewwwParam.eRequestMethod.Post, callback );

		wwwParam.Add( "tipId", tipId );
		
		return wwwParam;
	}

}
