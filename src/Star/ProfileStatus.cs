/*
 * Counts Profile calls over real time, which time scale does not affect. At each window end it
 * stores the average rate and the managed heap size without forcing a collection.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// ビューア用の負荷計測. Profileを毎フレーム呼ぶと1秒ごとにFPSと使用メモリを取り直す.
	/// </summary>
	public class ProfileStatus
	{
		private const float INTERVAL = 1.0f;

		private int m_FrameCount;
		private float m_StartTime = -1.0f;
		private float m_Fps;
		private long m_UsedMemory;

		public void Profile()
		{
			float now = Time.realtimeSinceStartup;
			if (m_StartTime < 0.0f)
			{
				m_StartTime = now;
			}
			m_FrameCount++;
			float elapsed = now - m_StartTime;
			if (elapsed >= INTERVAL)
			{
				// For example, 58 calls over 1.02 s give about 56.9 fps, and the window then
				// restarts.
				m_Fps = m_FrameCount / elapsed;
				m_UsedMemory = System.GC.GetTotalMemory(false);
				m_FrameCount = 0;
				m_StartTime = now;
			}
		}
	}
}
