/*
 * Shows a titled message with either an OK button or a Yes and No pair, and reports the pressed
 * button only after closing finishes. Open stores the callback and resets the answer to -1. A
 * click records the answer and closes the window, and OnFinishFinalize then hands the answer to
 * the callback. One-shot Yes and No labels set beforehand are used by the next Open and then
 * cleared.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	/// <summary>
	/// タイトルとメッセージを出し, 押されたボタンを閉じ終わった後にコールバックで返す共通ウインドウ.
	/// </summary>
	public class CommonMessageWindow : UIGroup
	{
		public enum eType
		{
			OK,
			YES_NO,
		}

		/// <summary>コールバックに渡す値.</summary>
		public enum eButton
		{
			YES = 0,
			NO = 1,
			/// <summary>
			/// OK shares YES's value 0, so callbacks get the same answer for OK and Yes, while NO
			/// is 1.
			/// </summary>
			Ok = YES,
		}

		public enum eBtn
		{
			OK = eButton.Ok,
		}

		[SerializeField]
		private Text m_TitleText;

		[SerializeField]
		private Text m_MessageText;

		[SerializeField]
		private Text m_SubMessageText;

		[SerializeField]
		private CustomButton m_OKButton;

		[SerializeField]
		private CustomButton m_YesButton;

		[SerializeField]
		private CustomButton m_NoButton;

		private Action<int> m_OnClickButton;
		private int m_Answer = -1;
		private string m_YesText;
		private string m_NoText;

		public bool IsActive
		{
			get { return IsOpen(); }
		}

		public void Setup()
		{
			m_OKButton.AddListerner(OnClickOKButton);
			m_YesButton.AddListerner(OnClickYesButton);
			m_NoButton.AddListerner(OnClickNoButton);
			Hide();
		}

		/// <summary>次に開く時だけはいボタンの文字を変える.</summary>
		public void ChangeYesButtonText(string text)
		{
			m_YesText = text;
		}

		/// <summary>次に開く時だけいいえボタンの文字を変える.</summary>
		public void ChangeNoButtonText(string text)
		{
			m_NoText = text;
		}

		public void Open(eType type, eText_MessageDB title, eText_MessageDB message, Action<int> onClickButton = null)
		{
			DatabaseManager dbMng = GameSystem.Inst.DbMng;
			Open(type, dbMng.GetTextMessage(title), dbMng.GetTextMessage(message), null, onClickButton);
		}

		public void Open(eType type, eText_MessageDB message, Action<int> onClickButton)
		{
			// This overload shows no title by passing an empty string.
			Open(type, string.Empty, GameSystem.Inst.DbMng.GetTextMessage(message), null, onClickButton);
		}

		public void Open(eType type, string title, string message, string subMessage = null, Action<int> onClickButton = null)
		{
			DatabaseManager dbMng = GameSystem.Inst.DbMng;
			m_OnClickButton = onClickButton;
			m_Answer = -1;

			m_TitleText.text = title;
			m_MessageText.text = message;
			m_SubMessageText.text = subMessage;
			// A null or empty sub message hides its text object.
			m_SubMessageText.gameObject.SetActive(!string.IsNullOrEmpty(subMessage));

			m_OKButton.gameObject.SetActive(type == eType.OK);
			m_YesButton.gameObject.SetActive(type == eType.YES_NO);
			m_NoButton.gameObject.SetActive(type == eType.YES_NO);
			SetButtonText(m_OKButton, dbMng.GetTextCommon(eText_CommonDB.CommonOK));
			// A label from ChangeYesButtonText or ChangeNoButtonText takes priority over the
			// database text, and clearing both afterwards limits it to this one opening.
			SetButtonText(m_YesButton, m_YesText ?? dbMng.GetTextCommon(eText_CommonDB.CommonYES));
			SetButtonText(m_NoButton, m_NoText ?? dbMng.GetTextCommon(eText_CommonDB.CommonNo));
			m_YesText = null;
			m_NoText = null;

			base.Open();
		}

		private void SetButtonText(CustomButton button, string text)
		{
			// Inactive children are searched too, because the Yes, No or OK button may be hidden
			// when its label is set.
			Text label = button.GetComponentInChildren<Text>(true);
			if (label != null)
			{
				label.text = text;
			}
		}

		private void OnClickOKButton()
		{
			OnClickButton((int)eButton.Ok);
		}

		private void OnClickYesButton()
		{
			OnClickButton((int)eButton.YES);
		}

		private void OnClickNoButton()
		{
			OnClickButton((int)eButton.NO);
		}

		private void OnClickButton(int answer)
		{
			// Clicks are handled only while IsIdle() is true; other clicks are dropped without
			// recording an answer.
			if (!IsIdle())
			{
				return;
			}
			m_Answer = answer;
			Close();
		}

		public override void OnFinishFinalize()
		{
			base.OnFinishFinalize();
			// The field is cleared before the call so that a callback which opens the window again
			// keeps its newly stored callback. If the window closed without a click, the callback
			// receives -1.
			Action<int> callback = m_OnClickButton;
			m_OnClickButton = null;
			if (callback != null)
			{
				callback(m_Answer);
			}
		}
	}
}
