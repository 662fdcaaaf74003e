// Stand-in for UnityEngine.WaitForSecondsRealtime: waits for unscaled time (which advances with frames).
namespace UnityEngine
{
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private float m_WaitUntil;

		public WaitForSecondsRealtime(float time)
		{
			m_WaitUntil = Time.realtimeSinceStartup + time;
		}

		public override bool keepWaiting
		{
			get { return Time.realtimeSinceStartup < m_WaitUntil; }
		}
	}
}
