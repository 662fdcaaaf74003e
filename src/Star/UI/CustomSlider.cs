/*
 * Wraps a Slider so that dragging and the NormalizedValue and Value setters refresh the optional
 * value label and raise OnValueChanged. Dragging reaches the callback only after Start adds the
 * listener. The label shows the slider's stored value, so any clamping or whole-number rounding by
 * the Slider shows in it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	/// <summary>
	/// 操作性を高くしたスライダー
	/// </summary>
	public class CustomSlider : MonoBehaviour
	{
		public event Action OnValueChanged;

		[SerializeField]
		Slider m_Slider = null;
		[SerializeField]
		Text m_ValueText = null;

		public Slider Slider
		{
			get { return m_Slider; }
		}

		public float NormalizedValue
		{
			get
			{
				return m_Slider.normalizedValue;
			}

			set
			{
				m_Slider.normalizedValue = value;

				OnValueChangedCallBack(m_Slider.value);
			}
		}

		public float Value
		{
			get
			{
				return m_Slider.value;
			}

			set
			{
				m_Slider.value = value;

				OnValueChangedCallBack(value);
			}
		}

		void Start()
		{
			m_Slider.onValueChanged.AddListener(OnValueChangedCallBack);
		}

		void OnValueChangedCallBack(float value)
		{
			if(m_ValueText != null)
			{
				m_ValueText.text = m_Slider.value.ToString();
			}

			OnValueChanged.Call();
		}
	}
}
