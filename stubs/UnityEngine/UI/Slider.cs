// Stand-in for Unity's UnityEngine.UI.Slider: a value between its bounds; a change raises
// onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		/// <summary>
		/// Bounds stay 0 and 1 here: there is no minValue or maxValue, unlike Unity's Slider.
		/// </summary>
		private float m_MinValue = 0.0f;

		private float m_MaxValue = 1.0f;

		private float m_Value;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public virtual float value
		{
			get { return m_Value; }
			set
			{
				float newValue = Mathf.Clamp(value, m_MinValue, m_MaxValue);
				if (m_Value == newValue)
				{
					return;
				}
				m_Value = newValue;
				onValueChanged.Invoke(newValue);
			}
		}

		public float normalizedValue
		{
			get { return m_MaxValue == m_MinValue ? 0.0f : (m_Value - m_MinValue) / (m_MaxValue - m_MinValue); }
			set { this.value = m_MinValue + (m_MaxValue - m_MinValue) * value; }
		}
	}
}
