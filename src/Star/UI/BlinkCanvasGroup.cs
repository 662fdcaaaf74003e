/*
 * Each frame, moves the CanvasGroup alpha back and forth between m_MinValue and m_MaxValue along a
 * sine wave. With m_Sync the phase comes from time since level load, so synced instances blink
 * together.
 */
using UnityEngine;

namespace Star.UI
{
	[RequireComponent(typeof(CanvasGroup))]
	public class BlinkCanvasGroup : MonoBehaviour
	{
		[SerializeField]
		private float m_MinValue = 0.0f;
		[SerializeField]
		private float m_MaxValue = 1.0f;
		[SerializeField]
		private float m_Speed = 1.0f;
		[SerializeField]
		private bool m_Sync = true;

		private CanvasGroup m_CanvasGroup;
		private float m_TimeCount = 0f;

		public void Start()
		{
			m_CanvasGroup = GetComponent<CanvasGroup>();
		}

		void Update()
		{
			float value = 0;
			if(m_Sync)
			{
				value = 0.5f + Mathf.Sin(Time.timeSinceLevelLoad * m_Speed) * 0.5f;
			}
			else
			{
				value = 0.5f + Mathf.Sin(m_TimeCount * m_Speed) * 0.5f;
				m_TimeCount += Time.deltaTime;
			}

			// A value of 0 gives m_MinValue and 1 gives m_MaxValue. At m_Speed 1 one full cycle
			// takes about 6.28 seconds.
			m_CanvasGroup.alpha =  m_MinValue * (1f - value) + m_MaxValue * value;
		}
	}
}
