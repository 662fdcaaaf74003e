/*
 * A single tab that shows either a text label or a sprite and, when pressed, reports the index
 * given to it by Setup through OnClick. Setup chooses which child is visible. GetLowestSize
 * measures the smallest size the content needs, so a group can give every tab the same width, and
 * SetWidth applies the width that was chosen. OnClickButtonCallBack raises OnClick with the stored
 * index.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Star
{
	namespace UI
	{
		public class TabButton : MonoBehaviour
		{
			/// <summary>
			/// タブボタン押下コールバック.
			/// </summary>
			public event System.Action<int> OnClick;

			/// <summary>
			/// Horizontal padding. GetLowestSize adds it to the content width, and the sprite Setup
			/// subtracts it again to size the image.
			/// </summary>
			private const float	MARGIN = 24f;
			/// <summary>
			/// Sprites taller than this are scaled down to this height. Shorter sprites keep their
			/// own size.
			/// </summary>
			private const float	IMAGE_HEIGHT = 32f;
			private const float	INACTIVE_POSITION_Y = -4f;

			[SerializeField] private CustomButton m_Button = null;
			public CustomButton Button
			{
				get { return m_Button; }
			}
			[SerializeField] private Image m_Image = null;
			[SerializeField] private Text	m_Text = null;

			/// <summary>
			/// Stays -1 until a Setup call assigns it, so a click before Setup reports -1.
			/// </summary>
			private int	m_Idx = -1;

			private RectTransform m_RectTransform;

			public RectTransform RectTransform
			{
				get
				{
					// Looked up on first access and cached after that.
					if (m_RectTransform == null)
					{
						m_RectTransform = this.GetComponent<RectTransform>();
					}
					return m_RectTransform;
				}
			}

			/// <summary>
			/// セットアップ.
			/// </summary>
			/// <param name="idx">Index.</param>
			/// <param name="text">タブボタンテキスト.</param>
			public void Setup(int idx, string text)
			{
				m_Idx = idx;
				m_Text.text = text;

				// Shows only the label, so GetLowestSize measures the text from the next Setup
				// onwards.
				if (m_Image != null)
				{
					m_Image.gameObject.SetActive(false);
				}
				if (m_Text != null)
				{
					m_Text.gameObject.SetActive(true);
				}
			}

			/// <summary>
			/// セットアップ.
			/// </summary>
			/// <param name="idx">Index.</param>
			/// <param name="sprite">タブボタンの絵.</param>
			public void Setup(int idx, Sprite sprite)
			{
				m_Idx = idx;
				m_Image.sprite = sprite;

				// 画像サイズを調整
				RectTransform imageRect = m_Image.GetComponent<RectTransform>();
				// The sprite is already assigned, so GetLowestSize takes its sprite branch. A
				// 64x64 sprite scales by 0.5 to (32+24, 32), and the image becomes 32x32.
				Vector2 size = this.GetLowestSize();
				size = new Vector2(size.x - MARGIN, size.y);
				imageRect.sizeDelta = size;

				if (m_Image != null)
				{
					m_Image.gameObject.SetActive(true);
				}
				if (m_Text != null)
				{
					// The label is cleared as well as hidden.
					m_Text.text = string.Empty;
					m_Text.gameObject.SetActive(false);
				}
			}

			public void SetWidth(float width)
			{
				// Only the width changes; the current height is kept.
				RectTransform.sizeDelta = new Vector2(width, RectTransform.sizeDelta.y);
			}

			/// <summary>
			/// 最低限必要サイズを取得.
			/// </summary>
			/// <returns>最低限必要サイズ.</returns>
			public Vector2 GetLowestSize()
			{
				if (m_Image != null && m_Image.sprite != null)
				{
					float scale = 1f;
					// Example: a sprite 40 wide and 80 high gives scale 0.4 and a result of
					// (16+24, 32) = (40, 32).
					if (IMAGE_HEIGHT < m_Image.sprite.rect.height)
					{
						scale = IMAGE_HEIGHT / m_Image.sprite.rect.height;
					}
					return new Vector2(m_Image.sprite.rect.width * scale + MARGIN, m_Image.sprite.rect.height * scale);
				}

				// With no sprite, the text's preferred size plus the margin is used.
				return new Vector2(m_Text.preferredWidth + MARGIN, m_Text.preferredHeight);
			}

			/// <summary>
			/// タブボタン押下コールバック.
			/// </summary>
			public void OnClickButtonCallBack()
			{
				// Passes the index stored by Setup to the OnClick subscribers through
				// Action_Ext.Call.
				Action_Ext.Call<int>(OnClick, m_Idx);
			}
		}
	}
}
