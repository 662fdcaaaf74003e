/// <summary>
/// Builds request objects for quest chapter endpoints. Each method creates a new
/// Galvitia.MeigewwwParam, calls Init with a path, the GET method and an optional callback, adds
/// any named values, and returns the object to the caller.
/// </summary>
public static class QuestChapterRequest
{
	/// <summary>
	/// The method reads chapterId from param, so param must not be null. It yields the same path,
	/// method and key as the string overload below.
	/// </summary>
	public static Galvitia.MeigewwwParam Get( QuestChapterRequestTypes.Get param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "quest_chapter/get", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		wwwParam.Add( "chapterId", param.chapterId );
		
		return wwwParam;
	}

	public static Galvitia.MeigewwwParam Get( 
		string chapterId,
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "quest_chapter/get", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		wwwParam.Add( "chapterId", chapterId );
		
		return wwwParam;
	}

	/// <summary>
	/// This method never reads param, so it may be null. The two GetAll overloads build identical
	/// requests that carry no values.
	/// </summary>
	public static Galvitia.MeigewwwParam GetAll( QuestChapterRequestTypes.GetAll param, Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "quest_chapter/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		return wwwParam;
	}

	public static Galvitia.MeigewwwParam GetAll( 
		Galvitia.MeigewwwParam.Callback callback = null )
	{
		Galvitia.MeigewwwParam wwwParam = new Galvitia.MeigewwwParam();
		wwwParam.Init( "quest_chapter/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback );

		return wwwParam;
	}

}
