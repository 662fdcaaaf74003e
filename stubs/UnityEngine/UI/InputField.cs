// Stand-in for Unity's UnityEngine.UI.InputField: setting the text passes it through the line
// type, onValidateInput and characterLimit as typing would, then raises onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public enum LineType
		{
			SingleLine,
			MultiLineSubmit,
			MultiLineNewline
		}

		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[SerializeField]
		private Text m_TextComponent;

		private string m_Text = string.Empty;

		private int m_CaretPosition;

		public Text textComponent
		{
			get { return m_TextComponent; }
			set { m_TextComponent = value; }
		}

		public LineType lineType { get; set; }

		public int characterLimit { get; set; }

		public OnValidateInput onValidateInput { get; set; }

		[SerializeField]
		private SubmitEvent m_OnEndEdit = new SubmitEvent();

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}

		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

		public int caretPosition
		{
			get { return m_CaretPosition; }
			set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
		}

		public string text
		{
			get { return m_Text; }
			set
			{
				if (m_Text == value)
				{
					return;
				}
				value = (value ?? string.Empty).Replace("\0", string.Empty);
				if (lineType == LineType.SingleLine)
				{
					value = value.Replace("\n", string.Empty).Replace("\t", string.Empty);
				}
				int count = characterLimit > 0 ? Math.Min(characterLimit, value.Length) : value.Length;
				if (onValidateInput != null)
				{
					m_Text = string.Empty;
					for (int i = 0; i < count; i++)
					{
						char c = onValidateInput(m_Text, m_Text.Length, value[i]);
						if (c != 0)
						{
							m_Text += c;
						}
					}
				}
				else
				{
					m_Text = value.Substring(0, count);
				}
				m_CaretPosition = m_Text.Length;
				if (m_TextComponent != null)
				{
					m_TextComponent.text = m_Text;
				}
				onValueChanged.Invoke(m_Text);
			}
		}
	}
}
