// Stand-in for UnityEngine.ParticleSystem: nothing is simulated, so it holds no live particles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
		}

		public struct MinMaxCurve
		{
			public float constantMax { get; set; }
		}

		public struct MainModule
		{
			public int maxParticles { get; set; }
			public float duration { get; set; }
			public MinMaxCurve startLifetime { get; set; }
		}

		public MainModule main { get; } = new MainModule { maxParticles = 1000, duration = 5f, startLifetime = new MinMaxCurve { constantMax = 5f } };

		public int GetParticles(Particle[] particles)
		{
			return 0;
		}

		public void SetParticles(Particle[] particles, int size)
		{
		}
	}
}
