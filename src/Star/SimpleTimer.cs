/*
 * The constructor sets the time but leaves the timer stopped, and only SetTimeAndPlay starts it.
 */
namespace Star
{
	// 残り時間を数える簡易タイマー. Sec は残り秒数で、0 になると止まる.
	public class SimpleTimer
	{
		private float m_Sec;
		private bool m_IsPlaying;

		public float Sec { get { return m_Sec; } }

		public SimpleTimer(float sec)
		{
			m_Sec = sec;
		}

		public void SetTimeAndPlay(float sec)
		{
			m_Sec = sec;
			m_IsPlaying = true;
		}

		public void Update(float deltaTime)
		{
			if (!m_IsPlaying)
			{
				return;
			}
			// Example: with 0.5 left and a delta of 0.8, this becomes -0.3, which is then clamped
			// to 0 and the timer stops.
			m_Sec -= deltaTime;
			if (m_Sec <= 0f)
			{
				m_Sec = 0f;
				m_IsPlaying = false;
			}
		}
	}
}
