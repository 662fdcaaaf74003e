/*
 * Plays a title effect once. Play shows the object and starts the in-animation. Update counts down
 * DISPLAY_SEC only while the animation sits in its wait state, then starts the out-animation. When
 * the animation reports hidden, the object is hidden and IsPlaying turns false.
 */
using UnityEngine;

namespace Star.UI.Battle
{
	// 「WARNING」などのタイトル演出. 出て、しばらく表示して、消える.
	public class TitlePlayer : MonoBehaviour
	{
		private const float DISPLAY_SEC = 1.5f;

		[SerializeField]
		private AnimUIPlayer m_Anim = null;

		private bool m_IsPlaying;
		private float m_WaitSec;

		public void Play()
		{
			gameObject.SetActive(true);
			m_Anim.PlayIn();
			m_WaitSec = DISPLAY_SEC;
			m_IsPlaying = true;
		}

		public bool IsPlaying()
		{
			return m_IsPlaying;
		}

		private void Update()
		{
			if (!m_IsPlaying)
			{
				return;
			}
			switch (m_Anim.State)
			{
			case AnimUIPlayer.STATE_WAIT:
				// Time only runs in STATE_WAIT, so the 1.5 seconds start after the in-animation
				// finishes, not when Play is called.
				m_WaitSec -= Time.deltaTime;
				if (m_WaitSec <= 0f)
				{
					m_Anim.PlayOut();
				}
				break;
			case AnimUIPlayer.STATE_HIDE:
				m_IsPlaying = false;
				gameObject.SetActive(false);
				break;
			}
		}
	}
}
