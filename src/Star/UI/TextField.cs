using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	/// <summary>
	/// テキストやステータス表示に使われるテキストフィールド
	/// </summary>
	public class TextField : MonoBehaviour
	{
		private const float TITLEBG_MARGIN = 24;

		[SerializeField]
		private RectTransform m_TitleBG;

		[SerializeField, Tooltip("左側")]
		private Text m_Title;

		[SerializeField, Tooltip("右側")]
		private Text m_Value;

		/// <summary>
		/// タイトルを設定
		/// </summary>
		/// <param name="text"></param>
		public void SetTitle(string text)
		{
			m_Title.text = text;
		}

		/// <summary>
		/// 値を設定
		/// </summary>
		/// <param name="text"></param>
		public void SetValue(string text)
		{
			m_Value.text = text;
		}

		/// <summary>
		/// 左側のBGの横幅設定
		/// スタータスにより適切なBG横幅に変えられるように
		/// </summary>
		/// <param name="width"></param>
		public void SetTitleBGWidth(float width)
		{
			// Only the width changes; the height set in the layout is kept.
			m_TitleBG.sizeDelta = new Vector2(width, m_TitleBG.sizeDelta.y);
		}
	}
}
