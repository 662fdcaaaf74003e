/*
 * Drives a full-screen Image's alpha from m_Ratio toward m_TargetRatio in unscaled time, so fades
 * run even with timeScale at zero. When the target is reached it calls the pending callback. Every
 * fade request goes through Request, while SetFadeRatio jumps straight to a value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	/// <summary>
	/// 画面全体のフェード。FadeOutで覆い、FadeInで明ける
	/// </summary>
	public class FadeManager : MonoBehaviour
	{
		private const float DEFAULT_SEC = 0.3f;

		[SerializeField]
		private Image m_FadeImage;

		private Color m_Color = Color.black;
		private float m_Ratio;
		private float m_TargetRatio;
		private float m_Speed;
		private Action m_OnComplete;

		public void FadeOut(float sec = -1f, Action onComplete = null)
		{
			FadeOut(Color.black, sec, onComplete);
		}

		public void FadeOut(Color color, float sec = -1f, Action onComplete = null)
		{
			m_Color = color;
			Request(1f, sec, onComplete);
		}

		public void FadeIn(float sec = -1f, Action onComplete = null)
		{
			Request(0f, sec, onComplete);
		}

		public void FadeIn(Color color, float sec = -1f, Action onComplete = null)
		{
			m_Color = color;
			Request(0f, sec, onComplete);
		}

		/// <summary>今の色のままフェードインする</summary>
		public void FadeInFromCurrentColor()
		{
			Request(0f, -1f, null);
		}

		/// <summary>フェードを止めて覆い具合を直接指定する (0で無し、1で全面)</summary>
		public void SetFadeRatio(float ratio)
		{
			m_Ratio = m_TargetRatio = Mathf.Clamp01(ratio);
			// Any pending callback is dropped without being called.
			m_OnComplete = null;
			Apply();
		}

		public bool IsComplete()
		{
			// Exact equality works because Update clamps to the target.
			return m_Ratio == m_TargetRatio;
		}

		private void Request(float targetRatio, float sec, Action onComplete)
		{
			if (sec < 0f)
			{
				sec = DEFAULT_SEC;
			}
			m_TargetRatio = targetRatio;
			// Speed is ratio per second: sec 0.5 gives 2, so a full fade takes 0.5 s and a half
			// fade 0.25 s. A zero sec jumps to the target and completes within this call.
			m_Speed = (sec > 0f) ? 1f / sec : float.MaxValue;
			m_OnComplete = onComplete;
			if (sec <= 0f)
			{
				m_Ratio = m_TargetRatio;
			}
			Apply();
			if (IsComplete())
			{
				Complete();
			}
		}

		private void Update()
		{
			if (IsComplete())
			{
				return;
			}
			float step = m_Speed * Time.unscaledDeltaTime;
			m_Ratio = (m_Ratio < m_TargetRatio) ? Mathf.Min(m_Ratio + step, m_TargetRatio) : Mathf.Max(m_Ratio - step, m_TargetRatio);
			Apply();
			if (IsComplete())
			{
				Complete();
			}
		}

		private void Complete()
		{
			// Cleared before calling, so a callback that starts another fade keeps its own new
			// callback.
			Action onComplete = m_OnComplete;
			m_OnComplete = null;
			onComplete.Call();
		}

		private void Apply()
		{
			if (m_FadeImage != null)
			{
				Color color = m_Color;
				color.a = m_Ratio;
				m_FadeImage.color = color;
				// Disabled at zero so the image is not drawn.
				m_FadeImage.enabled = m_Ratio > 0f;
			}
		}
	}
}
