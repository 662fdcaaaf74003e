/*
 * Fades a CanvasGroup cover in or out. Play restarts the rate at 0, and Update raises it toward 1
 * over m_AnimTime seconds, applying the alpha each frame.
 */
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// シーン切り替えの幕. In で画面を覆い, Out で幕を開ける.
	/// </summary>
	public class SceneChange : MonoBehaviour
	{
		public enum eAnimType
		{
			In,
			Out,
		}

		[SerializeField]
		private CanvasGroup m_Cover;

		/// <summary>覆う, 開けるのにかかる秒数.</summary>
		[SerializeField]
		private float m_AnimTime = 0.3f;

		private eAnimType m_AnimType = eAnimType.Out;
		private float m_Rate = 1f;

		public void Play(eAnimType animType)
		{
			m_AnimType = animType;
			m_Rate = 0f;
			Apply();
		}

		/// <summary>アニメーションせずに終わった状態にする.</summary>
		public void PlayQuick(eAnimType animType)
		{
			m_AnimType = animType;
			m_Rate = 1f;
			Apply();
		}

		public bool IsComplete()
		{
			return m_Rate >= 1f;
		}

		private void Update()
		{
			if (m_Rate < 1f)
			{
				// With the default 0.3 s, one frame at 60 fps adds about 0.056, so the fade ends
				// in roughly 18 frames; the rate is clamped at 1.
				m_Rate = Mathf.Min(1f, m_Rate + Time.deltaTime / m_AnimTime);
				Apply();
			}
		}

		private void Apply()
		{
			m_Cover.alpha = (m_AnimType == eAnimType.In) ? m_Rate : 1f - m_Rate;
			// The cover is deactivated once it is fully transparent.
			m_Cover.gameObject.SetActive(m_Cover.alpha > 0f);
		}
	}
}
