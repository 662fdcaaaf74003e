/*
 * Builds a row of TabButtons from strings or from m_ButtonSprites and keeps exactly one of them
 * selected. The row is laid out in one of two ways. If the tabs fit the viewport, they are
 * stretched to fill it. Otherwise they keep an equal fixed width inside a horizontally scrolling
 * ScrollRect, and the arrow buttons are shown. Clicks on each tab, the arrow callbacks and the
 * SelectIdx setter all go through ChangeIdx. ChangeIdx moves the decided state, brings the tab to
 * the front, scrolls it into view and notifies listeners. Setup appends to m_TabButtonList without
 * clearing it, and it must run before any method that indexes the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Star.UI;

namespace Star
{
	namespace UI
	{
		public class TabGroup : MonoBehaviour
		{
			//=============================================
			// 定数.
			//=============================================
			private const float MARGIN = 8f;
			/// <summary>
			/// Width offset for the viewport when scrolling is off.
			/// </summary>
			private const float SCROLL_SIZEDELTA = -24f;
			/// <summary>
			/// Narrower viewport offset used in scroll mode, which is the mode where the arrow
			/// buttons are shown.
			/// </summary>
			private const float SCROLL_SIZEDELTA_SCROLLMODE = -112f;

			//=============================================
			// 変数
			//=============================================
			[SerializeField] private TabButton m_TabButtonPrefab;		// タブボタンのプレファブ.
			[SerializeField] private RectTransform m_ButtonParent;		// タブボタンの親
			[SerializeField] private ScrollRect m_ScrollRect = null;	// スクロール領域
			[SerializeField] private CustomButton m_LeftButton	= null;	// カーソル左ボタン
			[SerializeField] private CustomButton m_RightButton	= null;	// カーソル右ボタン
			[SerializeField] private Sprite[] m_ButtonSprites = null;	// ボタン画像

			/// <summary>
			/// Inspector listeners. ChangeIdx invokes them just before the C# event below.
			/// </summary>
			[SerializeField]
			public UnityEvent m_OnChangeIdx;

			public event Action<int>	OnChangeIdx;

			private string[] m_Texts;	// ボタンテキスト
			/// <summary>
			/// Filled by Setup. A tab's position in the list equals the index passed to its own
			/// Setup.
			/// </summary>
			private List<TabButton> m_TabButtonList = new List<TabButton>();	// タブボタンリスト.

			/// <summary>
			/// Starts at 0, so the first tab is the one marked selected during Setup.
			/// </summary>
			private int m_SelectIdx;	// タブ選択インデックス.
			public int SelectIdx
			{
				get { return m_SelectIdx; }
				// Assigning goes through ChangeIdx, so values that are out of range or unchanged
				// are ignored.
				set { ChangeIdx(value); }
			}

			/// <summary>
			/// セットアップ.
			/// </summary>
			/// <param name="buttonTexts">Button texts.</param>
			public void Setup(string[] buttonTexts, float buttonWidth = -1f)
			{
				// The layout group is disabled because the tab positions are set by hand below.
				HorizontalLayoutGroup hlg = m_ButtonParent.GetComponent<HorizontalLayoutGroup>();
				if (hlg != null)
				{
					hlg.enabled = false;
				}


				// Stretches the scroll area to fill its parent before the viewport width is read.
				RectTransform scrollRectTransform = m_ScrollRect.GetComponent<RectTransform>();
				scrollRectTransform.anchorMin = new Vector2(0f, 0f);
				scrollRectTransform.anchorMax = new Vector2(1f, 1f);
				scrollRectTransform.sizeDelta = Vector2.zero;

				// タブボタン生成
				m_Texts = buttonTexts;
				// Ends up as the widest minimum width among all tabs.
				float buttonwidth = 0;
				for (int i = 0; i < m_Texts.Length; ++i)
				{
					TabButton tabButton = Instantiate<TabButton>(m_TabButtonPrefab, m_ButtonParent, false);
					m_TabButtonList.Add(tabButton);
					tabButton.Setup(i, m_Texts[i]);
					tabButton.OnClick += OnClickTabButtonCallBack;
					Vector2 size = tabButton.GetLowestSize();
					if (buttonwidth < size.x)
					{
						buttonwidth = size.x;
					}
				}

				// An explicit positive width replaces the measured one.
				if (buttonWidth > 0f)
				{
					buttonwidth = buttonWidth;
				}

				// Content width is the tab count times the width, plus a margin on both sides.
				// Example: 3 tabs of 100 give 316.
				m_ButtonParent.sizeDelta = new Vector2(buttonwidth * m_TabButtonList.Count + MARGIN * 2f, m_ButtonParent.sizeDelta.y);

				// 最初に選択されているボタンの画像に差し替え.
				m_TabButtonList[m_SelectIdx].Button.IsDecided = true;

				RectTransform scrollRectTransformViewport = m_ScrollRect.viewport.GetComponent<RectTransform>();
				scrollRectTransformViewport.sizeDelta = new Vector2(SCROLL_SIZEDELTA, scrollRectTransformViewport.sizeDelta.y);
				scrollRectTransformViewport.pivot = new Vector2(0.5f, 0f);
				scrollRectTransformViewport.anchoredPosition = Vector3.zero;

				// ビューポートにはいらない場合、スクロールになるようにする
				if (scrollRectTransformViewport.rect.width < buttonwidth * m_TabButtonList.Count)
				{
					m_ScrollRect.horizontal = true;
					scrollRectTransformViewport.sizeDelta = new Vector2(SCROLL_SIZEDELTA_SCROLLMODE, scrollRectTransformViewport.sizeDelta.y);
					
					for (int i = 0; i < m_TabButtonList.Count; i++)
					{
						m_TabButtonList[i].RectTransform.pivot = new Vector2(0f, 0f);
						m_TabButtonList[i].SetWidth(buttonwidth);
						// Bottom-left pivot, so each x is the tab's left edge: 8, 108, 208 and so
						// on for width 100.
						m_TabButtonList[i].RectTransform.anchoredPosition = new Vector2(MARGIN + (i * buttonwidth), 0);
					}

					if (m_LeftButton != null)
					{
						m_LeftButton.gameObject.SetActive(true);
					}

					if (m_RightButton != null)
					{
						m_RightButton.gameObject.SetActive(true);
					}

					
				}
				else
				{
					// ビューポートにいっぱいならスクロールにしない
					m_ScrollRect.horizontal = false;

					// ビューポート幅に合わせて位置ずらし
					float width = (scrollRectTransformViewport.rect.width - MARGIN * 2)/ m_TabButtonList.Count;

					// An explicit width still wins here, even if the tabs then do not fill the
					// viewport.
					if (buttonWidth > 0f)
					{
						width = buttonWidth;
					}

					for (int i = 0; i < m_TabButtonList.Count; i++)
					{
						m_TabButtonList[i].RectTransform.pivot = new Vector2(0f, 0f);
						m_TabButtonList[i].SetWidth(width);
						m_TabButtonList[i].RectTransform.anchoredPosition = new Vector2(MARGIN + i * width, 0);
					}


					if (m_LeftButton != null)
					{
						m_LeftButton.gameObject.SetActive(false);
					}

					if (m_RightButton != null)
					{
						m_RightButton.gameObject.SetActive(false);
					}
				}

				// 最初に選択されているボタンの画像に差し替え.
				m_TabButtonList[m_SelectIdx].Button.IsDecided = true;
				// The last sibling is drawn last, so the selected tab is drawn over its
				// neighbours.
				m_TabButtonList[m_SelectIdx].RectTransform.SetAsLastSibling();
			}

			/// <summary>
			/// セットアップ.
			/// </summary>
			public void Setup(float buttonWidth = -1f)
			{
				HorizontalLayoutGroup hlg = m_ButtonParent.GetComponent<HorizontalLayoutGroup>();
				if (hlg != null)
				{
					hlg.enabled = false;
				}

				RectTransform scrollRectTransform = m_ScrollRect.GetComponent<RectTransform>();
				scrollRectTransform.anchorMin = new Vector2(0f, 0f);
				scrollRectTransform.anchorMax = new Vector2(1f, 1f);
				scrollRectTransform.sizeDelta = Vector2.zero;

				// タブボタン生成
				m_Texts = null;
				float buttonwidth = 0;
				for (int i = 0; i < m_ButtonSprites.Length; ++i)
				{
					TabButton tabButton = Instantiate<TabButton>(m_TabButtonPrefab, m_ButtonParent, false);
					m_TabButtonList.Add(tabButton);
					tabButton.Setup(i, m_ButtonSprites[i]);
					tabButton.OnClick += OnClickTabButtonCallBack;
					Vector2 size = tabButton.GetLowestSize();
					if (buttonwidth < size.x)
					{
						buttonwidth = size.x;
					}
				}

				if (buttonWidth > 0f)
				{
					buttonwidth = buttonWidth;
				}

				m_ButtonParent.sizeDelta = new Vector2(buttonwidth * m_TabButtonList.Count + MARGIN * 2f, m_ButtonParent.sizeDelta.y);

				// Forces the enclosing layout to rebuild now, so the viewport rect read below
				// reflects the parent's layout.
				LayoutGroup lg = GetComponentInParent<LayoutGroup>();
				if (lg != null)
				{
					RectTransform rt = lg.GetComponent<RectTransform>();
					if (rt != null)
					{
						LayoutRebuilder.ForceRebuildLayoutImmediate(rt);
					}
				}

				RectTransform scrollRectTransformViewport = m_ScrollRect.viewport.GetComponent<RectTransform>();
				scrollRectTransformViewport.sizeDelta = new Vector2(SCROLL_SIZEDELTA, scrollRectTransformViewport.sizeDelta.y);
				scrollRectTransformViewport.pivot = new Vector2(0.5f, 0f);
				scrollRectTransformViewport.anchoredPosition = Vector3.zero;

				// ビューポートにはいらない場合、スクロールになるようにする
				if (scrollRectTransformViewport.rect.width < buttonwidth * m_TabButtonList.Count)
				{
					m_ScrollRect.horizontal = true;
					scrollRectTransformViewport.sizeDelta = new Vector2(SCROLL_SIZEDELTA_SCROLLMODE, scrollRectTransformViewport.sizeDelta.y);

					for (int i = 0; i < m_TabButtonList.Count; i++)
					{
						m_TabButtonList[i].RectTransform.pivot = new Vector2(0f, 0f);
						m_TabButtonList[i].SetWidth(buttonwidth);
						m_TabButtonList[i].RectTransform.anchoredPosition = new Vector2(MARGIN + (i * buttonwidth), 0);
					}

					if (m_LeftButton != null)
					{
						m_LeftButton.gameObject.SetActive(true);
					}

					if (m_RightButton != null)
					{
						m_RightButton.gameObject.SetActive(true);
					}


				}
				else
				{
					// ビューポートにいっぱいならスクロールにしない
					m_ScrollRect.horizontal = false;

					// ビューポート幅に合わせて位置ずらし
					float width = (scrollRectTransformViewport.rect.width - MARGIN * 2) / m_TabButtonList.Count;

					if (buttonWidth > 0f)
					{
						width = buttonWidth;
					}

					for (int i = 0; i < m_TabButtonList.Count; i++)
					{
						m_TabButtonList[i].RectTransform.pivot = new Vector2(0f, 0f);
						m_TabButtonList[i].SetWidth(width);
						m_TabButtonList[i].RectTransform.anchoredPosition = new Vector2(MARGIN + i * width, 0);
					}
					if (m_LeftButton != null)
					{
						m_LeftButton.gameObject.SetActive(false);
					}

					if (m_RightButton != null)
					{
						m_RightButton.gameObject.SetActive(false);
					}
				}

				// 最初に選択されているボタンの画像に差し替え.
				m_TabButtonList[m_SelectIdx].Button.IsDecided = true;
				// 最初に選択されているボタンを最上位に.
				m_TabButtonList[m_SelectIdx].RectTransform.SetAsLastSibling();
			}

			public void SetIntaractable(bool flg ,int idx)
			{
				// No range check; an invalid index throws from the List indexer.
				m_TabButtonList[idx].Button.Interactable = flg;
			}

			public void SetButtonActive(bool flg, int idx)
			{
				// Hides the tab without moving the others or resizing the content.
				m_TabButtonList[idx].gameObject.SetActive(flg);
			}

			/// <summary>
			/// ボタン数を取得.
			/// </summary>
			/// <returns>ボタン数</returns>
			public int GetButtonNum()
			{
				return m_TabButtonList.Count;
			}


			public TabButton GetButton(int idx)
			{
				return m_TabButtonList[idx];
			}

			/// <summary>
			/// タブボタン押下時のコールバック.
			/// </summary>
			/// <param name="idx">Index.</param>
			private void OnClickTabButtonCallBack(int idx)
			{
				this.ChangeIdx(idx);
			}

			/// <summary>
			/// インデックス変更.
			/// </summary>
			/// <param name="idx">Index.</param>
			public void ChangeIdx(int idx)
			{
				// Indices out of range are ignored, so arrow presses at either end do nothing.
				if (idx < 0 || idx >= m_TabButtonList.Count)
				{
					return;
				}

				// 同じインデックスなら処理を行わない.
				if (idx == m_SelectIdx)
				{
					return;
				}

				// The previous tab becomes clickable again. The new tab is marked decided and
				// stops taking input, so clicking it again has no effect.
				m_TabButtonList[m_SelectIdx].Button.IsDecided = false;
				m_TabButtonList[m_SelectIdx].Button.IsEnableInput = true;

				m_SelectIdx = idx;

				m_TabButtonList[m_SelectIdx].Button.IsDecided = true;
				m_TabButtonList[m_SelectIdx].Button.IsEnableInput = false;
				m_TabButtonList[m_SelectIdx].RectTransform.SetAsLastSibling();

				if (m_ScrollRect.horizontal)
				{
					// カーソル位置を調整
					RectTransform rectTransform = m_TabButtonList[m_SelectIdx].RectTransform;
					// Maps the tab's local x to a scroll position from 0 to 1. Example: content
					// 516, viewport 300 and x 316 give (316-258)/216+0.5 ≈ 0.77. Results outside
					// the range are clamped.
					float pos = Mathf.Clamp01(((rectTransform.localPosition.x - (m_ButtonParent.rect.width * 0.5f))) / ((m_ButtonParent.rect.width  - m_ScrollRect.viewport.rect.width)) + 0.5f);

					m_ScrollRect.horizontalNormalizedPosition = pos;
				}

								
				// Listeners are only notified when the index actually changes, not during Setup.
				if (m_OnChangeIdx != null)
				{
					m_OnChangeIdx.Invoke();
				}

				Action_Ext.Call<int>(OnChangeIdx, idx);


				// The arrows are disabled at the ends. They are only refreshed here, not in Setup.
				if (m_LeftButton != null)
				{
					if (m_SelectIdx <= 0)
					{
						m_LeftButton.Interactable = false;
					}
					else
					{
						m_LeftButton.Interactable = true;
					}
				}

				if (m_RightButton != null)
				{
					if (m_SelectIdx >= m_TabButtonList.Count - 1)
					{
						m_RightButton.Interactable = false;
					}
					else
					{
						m_RightButton.Interactable = true;
					}
				}
			}

			public void OnClickRightButtonCallBack()
			{
				// Moves one tab right; past the last tab, ChangeIdx does nothing.
				this.ChangeIdx(m_SelectIdx + 1);
			}

			public void OnClickLeftButtonCallBack()
			{
				// Moves one tab left; below 0, ChangeIdx does nothing.
				this.ChangeIdx(m_SelectIdx - 1);
			}
		}
	}
}
