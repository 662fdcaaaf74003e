// Stand-in for UnityEngine.GUILayout: nothing is drawn.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void Label(string text, GUIStyle style)
		{
		}
	}
}
