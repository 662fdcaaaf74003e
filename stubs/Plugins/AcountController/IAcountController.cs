// Stand-in for the platform sign-in service (Game Center / Google Play account): offline here, it never signs in.
public static class IAcountController
{
	public enum eState
	{
		Online,
		Offline,
	}

	private static bool ms_Setup;

	public static bool IsSetup()
	{
		return ms_Setup;
	}

	public static void Create()
	{
		ms_Setup = true;
	}

	public static void ResetCallback()
	{
	}

	public static eState GetState()
	{
		return eState.Offline;
	}

	public static string GetUserName()
	{
		return string.Empty;
	}

	public static string GetUserID()
	{
		return string.Empty;
	}
}
