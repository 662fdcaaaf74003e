/*
 * Sets the title text and passes the URL to the base Open; Start wires the close button to Close.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	/// <summary>
	/// タイトル付きでURLを表示する共通ウインドウ.
	/// </summary>
	public class WebViewWindow : WebViewGroup
	{
		[SerializeField]
		private Text m_TitleText;

		[SerializeField]
		private CustomButton m_CloseButton;

		protected override void Start()
		{
			base.Start();
			m_CloseButton.AddListerner(Close);
		}

		public void Open(string title, string url)
		{
			m_TitleText.text = title;
			Open(url);
		}
	}
}
