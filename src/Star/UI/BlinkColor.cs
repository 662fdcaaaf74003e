/*
 * Each frame, blends m_TargetGraphic's color per channel, alpha included, between the color it had
 * at Start and m_BlinkColor along a sine wave.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	public class BlinkColor : MonoBehaviour
	{
		[SerializeField]
		private Graphic m_TargetGraphic = null;
		[SerializeField]
		private Color m_BlinkColor = Color.white;
		[SerializeField]
		private float m_Speed = 1.0f;
		[SerializeField]
		private bool m_Sync = true;

		private bool m_IsSaved = false;
		private Color m_Color;
		private float m_TimeCount = 0f;

		public void Start()
		{
			m_IsSaved = true;
			m_Color = m_TargetGraphic.color;
		}

		void Update()
		{
			if(m_Sync)
			{
				// Synced instances share the level clock and stay in phase. Unsynced ones count
				// their own time from zero.
				m_TimeCount = Time.timeSinceLevelLoad;
			}
			else
			{
				m_TimeCount += Time.deltaTime;
			}

			float value = 0.5f + Mathf.Sin(m_TimeCount * m_Speed) * 0.5f;

			Color color = new Color();
			color.r = m_Color.r * (1f - value) + m_BlinkColor.r * value;
			color.g = m_Color.g * (1f - value) + m_BlinkColor.g * value;
			color.b = m_Color.b * (1f - value) + m_BlinkColor.b * value;
			color.a = m_Color.a * (1f - value) + m_BlinkColor.a * value;

			m_TargetGraphic.color = color;
		}

		public void Reset()
		{
			// Before Start has saved a color, m_Color holds only its default value, so nothing is
			// written.
			if(m_IsSaved)
			{
				m_TargetGraphic.color = m_Color;
			}
		}
	}
}
