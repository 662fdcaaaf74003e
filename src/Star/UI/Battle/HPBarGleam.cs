/*
 * Stretches this object to the filled part of an HP bar image and sweeps a gleam rectangle
 * rightward over it in a repeating cycle driven by elapsed time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	/// <summary>
	/// HPバーの光.
	/// </summary>
	public class HPBarGleam : MonoBehaviour
	{
		//========================================================================
		[SerializeField]
		private Image m_Bar;
		/// <summary>
		/// Cycle length in rate units; with SPEED at 1 per second, the sweep restarts after a
		/// little over three seconds.
		/// </summary>
		private const float MAXRATE = 3.0f;
		[SerializeField]
		private RectTransform m_Gleam;

		private const float SPEED = 1.0f;
		private RectTransform m_RectTransform;
		private RectTransform m_ParentRectTransform;

		private float m_Rate = 0.0f;

		//========================================================================
		/// <summary>
		/// 開始.
		/// </summary>
		void Start()
		{
			m_RectTransform = this.GetComponent<RectTransform>();
			m_ParentRectTransform = m_RectTransform.parent.GetComponent<RectTransform>();
		}
		/// <summary>
		/// 更新.
		/// </summary>
		void Update()
		{
			// HPバーのサイズにあわせる
			m_RectTransform.sizeDelta = new Vector2(m_ParentRectTransform.rect.width * m_Bar.fillAmount, m_RectTransform.sizeDelta.y);

			// 時間経過で右に移動
			m_Rate += Time.deltaTime * SPEED;
			// Position is the rate times the parent width plus the gleam width, so at rate 1 the
			// gleam has traveled both widths; rates from 1 to 3 keep it further right until the
			// reset. Example: parent 300, gleam 50, rate 0.5 gives x 175.
			m_Gleam.anchoredPosition = new Vector3((m_ParentRectTransform.rect.width + m_Gleam.rect.width) * m_Rate, 0);
			if(m_Rate > MAXRATE)
			{
				m_Rate = 0.0f;
			}
		}
	}
}
