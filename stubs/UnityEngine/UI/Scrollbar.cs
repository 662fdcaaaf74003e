// Stand-in for Unity's UnityEngine.UI.Scrollbar: a value and a handle size between 0 and 1; a
// change of value raises onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float>
		{
		}

		private float m_Value;

		private float m_Size = 0.2f;

		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

		public float value
		{
			get { return m_Value; }
			set
			{
				float newValue = Mathf.Clamp01(value);
				if (m_Value == newValue)
				{
					return;
				}
				m_Value = newValue;
				onValueChanged.Invoke(newValue);
			}
		}

		public float size
		{
			get { return m_Size; }
			set { m_Size = Mathf.Clamp01(value); }
		}
	}
}
