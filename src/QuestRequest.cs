/// <summary>
/// Builds the GET request for the player quest list. Both overloads create a new
/// Galvitia.MeigewwwParam, set its path, method and callback through Init, add the integer under
/// the key type, and return it.
/// </summary>
public static class QuestRequest
{
	public static Galvitia.MeigewwwParam Getall( QuestRequestTypes.Getall param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/quest/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		wwwParam.Add( "type", param.type );
		
		return wwwParam;
	}

	public static Galvitia.MeigewwwParam Getall( 
		int type,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "player/quest/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		wwwParam.Add( "type", type );
		
		return wwwParam;
	}

}
