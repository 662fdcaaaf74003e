/*
 * Screen fade whose alpha rises or falls over 0.3 s. Show and Hide only set the state. Each frame,
 * Update moves m_Alpha toward 1 or 0 and writes the color. The alpha of the SetColor color is
 * multiplied in, so a half-transparent color reaches at most half opacity.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	// バトル内の画面フェード. Show で色を出し、Hide で消す.
	public class BattleFade : MonoBehaviour
	{
		public enum eState
		{
			Hide,
			In,
			Show,
			Out,
		}

		private const float FADE_SEC = 0.3f;

		[SerializeField]
		private Image m_Image = null;

		private eState m_State = eState.Hide;
		private Color m_Color = Color.black;
		/// <summary>
		/// Current fade level, from 0 to 1; it starts at 0.
		/// </summary>
		private float m_Alpha;

		public eState state { get { return m_State; } }

		public bool IsPlaying { get { return m_State == eState.In || m_State == eState.Out; } }

		public void SetColor(Color color)
		{
			m_Color = color;
			Apply();
		}

		public void Show()
		{
			gameObject.SetActive(true);
			// The fade starts from the current alpha, so calling Show during a fade-out reverses
			// it without a jump.
			m_State = eState.In;
		}

		public void ShowQuick()
		{
			gameObject.SetActive(true);
			m_Alpha = 1f;
			m_State = eState.Show;
			Apply();
		}

		public void Hide()
		{
			// With alpha already at 0 it goes straight to Hide, skipping an Out phase that would
			// have nothing to fade.
			m_State = m_Alpha > 0f ? eState.Out : eState.Hide;
		}

		private void Apply()
		{
			m_Image.color = new Color(m_Color.r, m_Color.g, m_Color.b, m_Color.a * m_Alpha);
		}

		private void Update()
		{
			if (m_State == eState.In)
			{
				// At 60 fps each frame adds about 0.0167 / 0.3 ≈ 0.056, so a full fade takes about
				// 18 frames.
				m_Alpha = Mathf.Min(1f, m_Alpha + Time.deltaTime / FADE_SEC);
				if (m_Alpha >= 1f)
				{
					m_State = eState.Show;
				}
			}
			else if (m_State == eState.Out)
			{
				m_Alpha = Mathf.Max(0f, m_Alpha - Time.deltaTime / FADE_SEC);
				if (m_Alpha <= 0f)
				{
					m_State = eState.Hide;
				}
			}
			Apply();
		}
	}
}
