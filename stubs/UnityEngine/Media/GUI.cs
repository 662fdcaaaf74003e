// Stand-in for UnityEngine.GUI (immediate-mode debug GUI): nothing is drawn; a button answers true
// in the OnGUI pass after the Player has pressed a button of that text.
namespace UnityEngine
{
	public static class GUI
	{
		private static string s_Pressed;

		public static bool Button(Rect position, string text)
		{
			if (s_Pressed != text)
			{
				return false;
			}
			s_Pressed = null;
			return true;
		}

		public static void Box(Rect position, string text)
		{
		}

		// The Player's press of the button with this text, answered by the next OnGUI pass.
		public static void Press(string text)
		{
			s_Pressed = text;
		}
	}
}
