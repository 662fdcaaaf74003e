/*
 * Shows a body with a tips window. Open shows the body and sets In, and the next Update starts the
 * tips and moves to Idle. Close stops the tips and sets Out, and the next Update hides the body
 * and returns to Hide. Subclasses can override the In and Out handlers and the tips check; Abort
 * goes straight to hidden.
 */
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// 開いている間ヒントを流す画面の基底. Hide, In, Idle, Out と進む.
	/// </summary>
	public class HaveTipsUI : MonoBehaviour
	{
		private enum eStep
		{
			Hide,
			In,
			Idle,
			Out,
		}

		[SerializeField]
		protected GameObject m_Body;

		[SerializeField]
		private LoadingUITipsWindow m_TipsWindow;

		private eStep m_Step = eStep.Hide;
		private eTipsCategory m_TipsCategory = eTipsCategory.None;

		protected virtual void Start()
		{
			m_TipsWindow.Setup();
			// Hides the body only if Open has not run before Start, so an early Open is not
			// undone.
			if (m_Step == eStep.Hide)
			{
				m_Body.SetActive(false);
			}
		}

		private void Update()
		{
			switch (m_Step)
			{
				case eStep.In:
					UpdateIn();
					break;
				case eStep.Out:
					UpdateOut();
					break;
			}
		}

		/// <summary>
		/// 開閉の途中でなければtrue.
		/// </summary>
		public bool IsComplete()
		{
			return m_Step == eStep.Hide || m_Step == eStep.Idle;
		}

		public void Open(eTipsCategory tipsCategory)
		{
			m_TipsCategory = tipsCategory;
			m_Body.SetActive(true);
			m_Step = eStep.In;
		}

		public virtual void Close()
		{
			m_TipsWindow.Stop();
			m_Step = eStep.Out;
		}

		/// <summary>再起動や終了時にすぐ閉じる.</summary>
		public virtual void Abort()
		{
			m_TipsWindow.Stop();
			m_Body.SetActive(false);
			m_Step = eStep.Hide;
		}

		/// <summary>開き終わったらヒントを流してIdleへ.</summary>
		protected virtual void UpdateIn()
		{
			if (IsOpenTips())
			{
				// The category stored by Open is the one played; it stays None if Open has never
				// run.
				m_TipsWindow.Play(m_TipsCategory);
			}
			// Moves to Idle in the same frame, without waiting for any animation here.
			m_Step = eStep.Idle;
		}

		/// <summary>閉じ終わったら隠してHideへ.</summary>
		protected virtual void UpdateOut()
		{
			m_Body.SetActive(false);
			m_Step = eStep.Hide;
		}

		/// <summary>None も含めどのカテゴリでも流す (カテゴリ0のヒントは全カテゴリ共通).</summary>
		protected virtual bool IsOpenTips()
		{
			return true;
		}
	}
}
