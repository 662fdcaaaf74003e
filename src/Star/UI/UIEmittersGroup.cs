/*
 * Forwards Play and Stop to every emitter in its array, doing nothing when the array is
 * unassigned.
 */
using UnityEngine;

namespace Star.UI
{
    /// <summary>
    /// UIエフェクトグループ.Emitterの再生/停止をまとめて実行できるようにしてる.
    /// </summary>
    public class UIEmittersGroup : PlayInterfaceMonoBehaviour
	{
		[SerializeField]
		private UIEmitter[] m_Emitters;

		public override void Play()
		{
			if (m_Emitters != null)
			{
				for (int i = 0; i < m_Emitters.Length; i++)
				{
					m_Emitters[i].Play();
				}
			}
		}

		public override void Stop()
		{
			if (m_Emitters != null)
			{
				for (int i = 0; i < m_Emitters.Length; i++)
				{
					m_Emitters[i].Stop();
				}
			}
		}
	}
}
