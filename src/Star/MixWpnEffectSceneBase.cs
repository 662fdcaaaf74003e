/*
 * Timer-only base for weapon mix effects: Prepare marks readiness when at least one effect is
 * requested, Play runs a PLAY_SEC timer in Update, and IsCompletePlay is true whenever no timer is
 * running. Destroy clears both flags.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 武器作成と武器強化の合成演出の共通部. 絵は出さず, Playから演出の長さが経つと再生完了になる.
	/// </summary>
	public abstract class MixWpnEffectSceneBase : MonoBehaviour
	{
		private const float PLAY_SEC = 1.5f;

		private bool m_IsPrepared;
		private bool m_IsPlaying;
		private float m_PlayTime;

		/// <summary>
		/// 演出の準備. 引数は並べる演出の数.
		/// </summary>
		public void Prepare(int num)
		{
			// A num of 0 or less leaves it unprepared.
			m_IsPrepared = num > 0;
			m_IsPlaying = false;
		}

		public bool IsCompletePrepare()
		{
			return m_IsPrepared;
		}

		public void Play()
		{
			m_IsPlaying = true;
			m_PlayTime = 0.0f;
		}

		public bool IsCompletePlay()
		{
			return !m_IsPlaying;
		}

		public void Destroy()
		{
			m_IsPrepared = false;
			m_IsPlaying = false;
		}

		private void Update()
		{
			if (m_IsPlaying)
			{
				m_PlayTime += Time.deltaTime;
				if (m_PlayTime >= PLAY_SEC)
				{
					m_IsPlaying = false;
				}
			}
		}
	}
}
