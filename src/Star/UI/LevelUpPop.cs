/*
 * Plays a level-up pop. Play activates the object and starts the in animations of the arrow and
 * the label, and Update advances the step by watching only the label's state.
 */
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// レベルアップポップ
	/// </summary>
	public class LevelUpPop : MonoBehaviour
	{
		private enum eStep
		{
			None = 0,
			PlayIn,
			PlayOut,
		}

		[SerializeField] private AnimUIPlayer m_Arrow = null;
		[SerializeField] private AnimUIPlayer	 m_Label = null;

		private RectTransform	m_RectTransform = null;
		public RectTransform RectTransform
		{
			get
			{
				if(m_RectTransform == null)
				{
					m_RectTransform = GetComponent<RectTransform>();
				}
				return	m_RectTransform;
			}
		}

		private eStep			m_Step;

		//============================
		/// <summary>
		/// 再生
		/// </summary>
		public void Play()
		{
			gameObject.SetActive(true);
			m_Arrow.PlayIn();
			m_Label.PlayIn();
			m_Step = eStep.PlayIn;
		}

		/// <summary>
		/// 更新
		/// </summary>
		void Update()
		{
			// When the label reaches its wait state, both parts play out. When it reaches hide,
			// the step returns to None and Update does nothing more.
			if(m_Step == eStep.PlayIn
				&& m_Label.State == AnimUIPlayer.STATE_WAIT)
			{
				// 再生してから時間経過
				m_Arrow.PlayOut();
				m_Label.PlayOut();
				m_Step = eStep.PlayOut;
			}

			if(m_Step == eStep.PlayOut 
				&& m_Label.State == AnimUIPlayer.STATE_HIDE)
			{
				// 再生完了
				m_Step = eStep.None;
			}
		}
	}
}
