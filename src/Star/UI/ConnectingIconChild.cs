/*
 * One element of the connecting icon. It holds the parent's shared state array and an index, and
 * writes the current state's colour and scale into its Image. Each Advance moves the index down
 * one and wraps at zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	public class ConnectingIconChild : MonoBehaviour
	{
		[SerializeField]
		private Image			m_Image;

		private ConnectingIcon.ProgressState[]	m_ProgressStates;

		private int				m_Progress;

		public ConnectingIcon.ProgressState GetHaveProgressState()
		{
			// Captures the image's current look so that it becomes one entry of the parent's
			// cycle.
			return new ConnectingIcon.ProgressState(m_Image.color, m_Image.rectTransform.transform.localScale);
		}

		public void Setup(ConnectingIcon.ProgressState[] progressStates)
		{
			m_ProgressStates = progressStates;
		}

		public void Advance()
		{
			m_Progress -= 1;
			if (m_Progress < 0)
			{
				// With 5 states, index 0 wraps to 4.
				m_Progress = m_ProgressStates.Length - 1;
			}

			Apply();
		}

		public void Apply()
		{
			m_Image.color = m_ProgressStates[m_Progress].color;
			m_Image.transform.localScale = m_ProgressStates[m_Progress].scale;
		}

		public void SetProgress(int progress)
		{
			m_Progress = progress;
			Apply();
		}
	}
}
