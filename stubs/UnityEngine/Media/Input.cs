// Stand-in for UnityEngine.Input: no input device here, so no touches, keys or buttons.
namespace UnityEngine
{
	public static class Input
	{
		private static readonly Touch[] s_Touches = new Touch[0];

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
	}
}
