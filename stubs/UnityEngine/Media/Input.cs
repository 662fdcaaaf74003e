// Stand-in for UnityEngine.Input: no input device here; the Player may set the touches of a frame, and no keys or buttons are pressed.
namespace UnityEngine
{
	public static class Input
	{
		private static Touch[] s_Touches = new Touch[0];

		public static int touchCount
		{
			get { return s_Touches.Length; }
		}

		public static Touch[] touches
		{
			get { return (Touch[])s_Touches.Clone(); }
		}

		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}

		// The touch screen's state for the next frames, as the Player feeds it.
		public static void SetTouches(params Touch[] touches)
		{
			s_Touches = (Touch[])touches.Clone();
		}
	}
}
