/*
 * Drives WebViewWindowUI for debugging. Start sets the window up, adds each serialized tab and
 * applies the margin sliders once. After that, the on/off button opens or closes the window and
 * relabels itself, and the home button reopens the window only while it is open. Each margin
 * change refreshes the four slider labels and pushes whole-pixel margins to the window.
 */
using UnityEngine;
using UnityEngine.UI;

using Star.UI;

namespace Star
{
	/// <summary>
	/// WEBビューのデバッグ版メイン.
	/// </summary>
	public class WebViewDebugMain : MonoBehaviour
	{
		[SerializeField]
		private WebViewWindowUI m_UI = null;
		[SerializeField]
		private Text m_OnOffButtonText = null;
		[SerializeField]
		private WebViewWindowTabInformation[] m_TabInformations;
		
		[SerializeField]
		private Slider m_MarginLeft = null;
		[SerializeField]
		private Slider m_MarginTop = null;
		[SerializeField]
		private Slider m_MarginRight = null;
		[SerializeField]
		private Slider m_MarginBottom = null;

		/// <summary>
		/// 開始.
		/// </summary>
		void Start()
		{
			m_UI.Setup();
			for(int i = 0; i < m_TabInformations.Length; ++i)
			{
				m_UI.AddTab(m_TabInformations[i]);
			}

			// Applying the margins here makes the view match the sliders' starting positions
			// before any slider moves.
			OnChangeMargin();
		}

		/// <summary>
		///   URLを読み込む.
		/// </summary>
		private void LoadURL()
		{
			if(m_UI == null)
			{
				return;
			}
			if(m_TabInformations == null)
			{
				return;
			}

			m_UI.Open();
		}
		
		/// <summary>
		/// スライダーの値を取得.
		/// </summary>
		/// <param name="slider">取得するスライダー.</param>
		/// <returns>値.</returns>
		private int GetSliderValue(Slider slider)
		{
			if(slider == null)
			{
				return 0;
			}

			// The cast drops the fraction: a value of 12.7 gives 12.
			return (int)slider.value;
		}

		/// <summary>
		/// スライダー文字の更新.
		/// </summary>
		/// <param name="slider">更新するスライダー.</param>
		private void UpdateSliderText(Slider slider)
		{
			if(slider == null)
			{
				return;
			}

			// Looks for a child named "Text"; if it or its Text component is missing, the label is
			// left unchanged.
			Transform transform = slider.gameObject.transform.FindChild("Text");
			if(transform == null)
			{
				return;
			}

			GameObject uiObject = transform.gameObject;
			if(uiObject == null)
			{
				return;
			}

			Text text = uiObject.GetComponent<Text>();
			if(text == null)
			{
				return;
			}

			// A slider named Left at 12 shows "Left : 12px.".
			text.text = slider.gameObject.name + " : " + slider.value.ToString() + "px.";
		}

		#region Event

		/// <summary>
		/// オン・オフのボタンクリック時のイベント.
		/// </summary>
		public void OnClickOnOffButton()
		{
			// The window's open state decides whether this click opens or closes it.
			if(m_UI.IsOpenWindow() == false)
			{
				this.LoadURL();

				if(m_OnOffButtonText != null)
				{
					m_OnOffButtonText.text = "Off";
				}
			}
			else
			{
				m_UI.Close();

				if(m_OnOffButtonText != null)
				{
					m_OnOffButtonText.text = "On";
				}
			}
		}

		/// <summary>
		/// ホームボタンクリック時のイベント.
		/// </summary>
		public void OnClickHomeButton()
		{
			// While the window is open, LoadURL calls Open again; when it is closed, nothing
			// happens.
			if(m_UI.IsOpenWindow() == true)
			{
				this.LoadURL();
			}
		}

		/// <summary>
		/// マージン変更時のイベント.
		/// </summary>
		public void OnChangeMargin()
		{
			if(m_UI == null)
			{
				return;
			}

			this.UpdateSliderText(m_MarginLeft);
			this.UpdateSliderText(m_MarginTop);
			this.UpdateSliderText(m_MarginRight);
			this.UpdateSliderText(m_MarginBottom);

			m_UI.SetViewMargin(
				this.GetSliderValue(m_MarginLeft),
				this.GetSliderValue(m_MarginTop),
				this.GetSliderValue(m_MarginRight),
				this.GetSliderValue(m_MarginBottom));
		}

		#endregion
	}
}
