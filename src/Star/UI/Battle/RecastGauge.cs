/*
 * Fill of a command button's recast gauge. Apply turns the previous and new remaining recast into
 * filled ratios. When they differ, Update slides the fill from the old ratio to the new one over
 * 0.3 s.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	// コマンドボタンのリキャストゲージ. 残りリキャストが前回値から今回値へ動く間は再生中.
	public class RecastGauge : MonoBehaviour
	{
		private const float MOVE_SEC = 0.3f;

		[SerializeField]
		private Image m_Gauge = null;

		private CommandButton m_Owner;
		private float m_From;
		private float m_To;
		private float m_Sec;

		public void SetOwner(CommandButton owner)
		{
			m_Owner = owner;
		}

		// before: 前回表示していたリキャスト値, max: 最大, value: 今回の値. ゲージは溜まった割合.
		public void Apply(int before, int max, int value)
		{
			m_From = Ratio(before, max);
			m_To = Ratio(value, max);
			// Equal ratios skip the animation and set the fill at once.
			m_Sec = m_From != m_To ? MOVE_SEC : 0f;
			m_Gauge.fillAmount = m_Sec > 0f ? m_From : m_To;
		}

		public bool IsPlaying()
		{
			return m_Sec > 0f;
		}

		private static float Ratio(int value, int max)
		{
			// For example, a value of 2 with a max of 4 gives 1 - 0.5 = 0.5. A max of 0 or less
			// counts as full.
			return max > 0 ? 1f - Mathf.Clamp01((float)value / max) : 1f;
		}

		private void Update()
		{
			if (m_Sec <= 0f)
			{
				return;
			}
			m_Sec = Mathf.Max(0f, m_Sec - Time.deltaTime);
			// m_Sec / MOVE_SEC falls from 1 to 0, so the fill moves from m_From to m_To; halfway
			// through, it is their midpoint.
			m_Gauge.fillAmount = Mathf.Lerp(m_To, m_From, m_Sec / MOVE_SEC);
		}
	}
}
