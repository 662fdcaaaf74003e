// Stand-in for UnityEngine.Random (engine random numbers; a seeded System.Random), written from the callers.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random s_Rand = new System.Random(0);

		public static void InitState(int seed)
		{
			s_Rand = new System.Random(seed);
		}

		// 0 以上 1 以下
		public static float value
		{
			get { return (float)(s_Rand.Next(0x1000001) / (double)0x1000000); }
		}

		// min 以上 max 以下
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min 以上 max 未満 (min == max なら min)
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return s_Rand.Next(min, max);
			}
			if (min == max)
			{
				return min;
			}
			return s_Rand.Next(max + 1, min + 1);
		}
	}
}
