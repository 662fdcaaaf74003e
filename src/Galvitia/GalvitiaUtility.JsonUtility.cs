namespace Galvitia
{
public static partial class GalvitiaUtility
{
	/// <summary>
	/// JSON helpers; callers only name the type (a using alias), so it holds nothing yet.
	/// </summary>
	public static class JsonUtility
	{
	}
}
}
