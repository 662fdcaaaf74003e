// Stand-in for UnityEngine.GUI (immediate-mode debug GUI): nothing is drawn and no button is pressed.
namespace UnityEngine
{
	public static class GUI
	{
		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static void Box(Rect position, string text)
		{
		}
	}
}
