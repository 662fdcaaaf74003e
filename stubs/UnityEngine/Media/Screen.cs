// Stand-in for UnityEngine.Screen: a fixed 1334x750 landscape phone screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			get { return 1334; }
		}

		public static int height
		{
			get { return 750; }
		}

		public static float dpi
		{
			get { return 326f; }
		}

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
