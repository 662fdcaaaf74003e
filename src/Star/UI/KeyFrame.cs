/*
 * Tracks timing state only: PlayIn sets In and restarts the timer, and Update moves the state to
 * In_End once m_InSec seconds have passed.
 */
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// 一定時間で終わる登場アニメーション. 状態だけを持つ.
	/// </summary>
	public class KeyFrame : MonoBehaviour
	{
		public enum eState
		{
			None,
			In,
			In_End,
		}

		[SerializeField]
		private float m_InSec = 0.5f;

		private eState m_State = eState.None;

		private float m_Time;

		public eState State { get { return m_State; } }

		public void PlayIn()
		{
			m_State = eState.In;
			m_Time = 0f;
		}

		private void Update()
		{
			if (m_State == eState.In)
			{
				// This uses scaled frame time, so a time scale of zero stops the count.
				m_Time += Time.deltaTime;
				if (m_Time >= m_InSec)
				{
					m_State = eState.In_End;
				}
			}
		}
	}
}
