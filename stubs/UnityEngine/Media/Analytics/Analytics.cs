// Stand-in for UnityEngine.Analytics.Analytics: the game only names the namespace, and nothing is reported here.
namespace UnityEngine.Analytics
{
	public static class Analytics
	{
	}
}
