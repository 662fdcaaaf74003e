/*
 * Tutorial tips window. It shows the page of m_TipsObjs at the tips ID's index and runs two
 * one-shot callbacks: one when the open animation reaches Idle and one when the close button is
 * pressed.
 */
using System;
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// チュートリアルのヒントを一枚出すウインドウ.
	/// </summary>
	public class TutorialTipsUI : UIGroup
	{
		/// <summary>eTutorialTipsListDBの順のページ.</summary>
		[SerializeField]
		private GameObject[] m_TipsObjs;

		[SerializeField]
		private CustomButton m_CloseButton;

		private Action m_OnClickClose;
		private Action m_OnOpend;

		protected override void Start()
		{
			base.Start();
			m_CloseButton.AddListerner(OnClickCloseButton);
		}

		public void Open(eTutorialTipsListDB tipsID)
		{
			for (int i = 0; i < m_TipsObjs.Length; i++)
			{
				m_TipsObjs[i].SetActive(i == (int)tipsID);
			}
			base.Open();
		}

		public void SetOnClickCloseCallback(Action callback)
		{
			m_OnClickClose = callback;
		}

		/// <summary>開き終わった時に一度だけ呼ぶ.</summary>
		public void SetOnOpendCallback(Action callback)
		{
			m_OnOpend = callback;
		}

		public void Destroy()
		{
			m_OnClickClose = null;
			m_OnOpend = null;
		}

		public override void Update()
		{
			base.Update();
			if (IsIdle() && m_OnOpend != null)
			{
				// Cleared before the call, so the callback runs once and may set a new callback
				// without it being wiped.
				Action callback = m_OnOpend;
				m_OnOpend = null;
				callback();
			}
		}

		private void OnClickCloseButton()
		{
			// Presses during opening or closing are ignored, so a double tap cannot close the
			// window or fire the callback twice.
			if (!IsIdle())
			{
				return;
			}
			Close();
			Action callback = m_OnClickClose;
			m_OnClickClose = null;
			if (callback != null)
			{
				callback();
			}
		}
	}
}
