// Stand-in for UnityEngine.Time: every frame is a fixed 1/30 s step, so runs repeat exactly.
namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 1f / 30f;
		internal static double s_Time;
		internal static double s_Realtime;
		internal static double s_LevelLoadTime;
		internal static int s_FrameCount;

		public static float timeScale { get; set; } = 1f;

		public static float maximumDeltaTime
		{
			get { return 1f / 3f; }
		}

		public static float deltaTime
		{
			get { return Step * timeScale; }
		}

		public static float unscaledDeltaTime
		{
			get { return Step; }
		}

		/// <summary>
		/// Read-only and fixed at 1/30 s here, while Unity's is settable with a default of 0.02 s.
		/// </summary>
		public static float fixedDeltaTime
		{
			get { return Step; }
		}

		public static float time
		{
			get { return (float)s_Time; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)s_Realtime; }
		}

		public static float timeSinceLevelLoad
		{
			get { return (float)(s_Time - s_LevelLoadTime); }
		}

		public static int frameCount
		{
			get { return s_FrameCount; }
		}
	}
}
