/*
 * Shows a count badge: hides itself for zero or negative values, otherwise shows the number, or
 * "+99" for anything above 99.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	public class Badge : MonoBehaviour 
	{
		public const int MAX_VALUE = 99;
		[SerializeField]
		private Text m_Text = null;

		public void Apply(int value)
		{
			if(value <= 0)
			{
				gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(true);
			}

			if(value > MAX_VALUE)
			{
				m_Text.text = "+"+ MAX_VALUE;
			}
			else
			{
				m_Text.text = value.ToString();
			}
		}
	}
}
