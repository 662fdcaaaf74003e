/*
 * Runs a virtualised vertical grid list on a Unity ScrollRect. Every entry is held as
 * ScrollItemData, but only a small pool of item icons is built, enough for the visible rows plus
 * two, and those icons are reused as the content scrolls. Setup must run first: it creates the
 * lists, measures the prefab, and hooks the ScrollRect and the optional scrollbar. AddItem and the
 * other mutators only mark the view dirty; LateUpdate then calls RebuildScroll to size the content
 * and grow the pool, and UpdateItemPosition to move pooled icons onto the cells now in view. Drag
 * handlers cancel long presses on child CustomButtons once a drag has moved far enough.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Star.UI
{
	/// <summary>
	/// スクロールビュー
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public class ScrollViewBase : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		/// <summary>
		/// Lower limit, in the bar's own units, on the drawn height of the vertical scrollbar
		/// handle; LateUpdate enlarges the handle size when it would fall below this.
		/// </summary>
		private const float VERTICAL_SCROLLBAR_MINHEIGHT = 32;

		protected List<ScrollItemData> m_ItemDataList;				// アイテムデータリスト

		/// <summary>
		/// Owns every pooled icon made by InstantiateItem; the active and empty lists below hold
		/// the same DispItem objects, and items are moved between those two as they enter or leave
		/// the view.
		/// </summary>
		protected List<DispItem> m_DispItemList;					// 表示アイテムリスト
		/// <summary>
		/// Shown items, kept ordered by row then column so UpdateItemPosition can cull from both
		/// ends and find insertion points.
		/// </summary>
		protected List<DispItem> m_ActiveDispItemList;				// アクティブなアイテム
		/// <summary>
		/// Hidden items ready for reuse; UpdateItemPosition always takes the one at index 0.
		/// </summary>
		protected List<DispItem> m_EmptyDispItemList;				// 空のアイテムリスト

		/// <summary>
		/// Number of leading grid cells left blank; the data index is the cell index minus this,
		/// and it is added to the entry count when sizing rows and testing the last cell.
		/// </summary>
		protected int m_ViewItemStartIdx;
		/// <summary>
		/// Set by any change that needs RebuildScroll; cleared only at the end of RebuildScroll.
		/// </summary>
		protected bool m_IsDirty = false;

		/// <summary>
		/// Content height minus viewport height; zero or below means everything fits, and the
		/// scroll callbacks then do nothing.
		/// </summary>
		protected float m_ScrollMaxVertical;

		[SerializeField, Tooltip("対応するスクロールバー")]
		protected Scrollbar m_VerticalBar;
		/// <summary>
		/// Rows of icons the pool covers, computed by CalcViewItemMax.
		/// </summary>
		protected int m_DispItemMaxY;
		protected int m_DispItemMax;

		[SerializeField, Tooltip("余白")]
		protected float m_MarginY = 0;
		/// <summary>
		/// Not serialized; recomputed from the content width so the columns are centred.
		/// </summary>
		protected float m_MarginX = 0;

		[SerializeField]
		protected float m_SpaceX = 0;

		[SerializeField, Tooltip("間隔")]
		protected float m_SpaceY = 0;

		[SerializeField]
		protected ScrollItemIcon m_ItemIconPrefab;

		[SerializeField, Tooltip("一行に並ぶアイテム数")]
		protected int m_DispItemMaxX = 1;

		[SerializeField, Tooltip("項目がない場合にアクティブになる")]
		protected GameObject m_EmptyObj;

		protected ScrollRect m_ScrollRect;
		protected RectTransform m_ScrollRectTransform;
		protected RectTransform m_Content;

		protected float m_ItemWidth;
		protected float m_ItemHeight;

		/// <summary>
		/// -1 means no cell has been laid out yet, so the next UpdateItemPosition cannot take its
		/// "no change" early return.
		/// </summary>
		protected int m_CurrentScrollX = -1;
		protected int m_CurrentScrollY = -1;

		/// <summary>
		/// アイテムリスト取得
		/// </summary>
		/// <returns></returns>
		public List<ScrollItemData> GetDataList()
		{
			return m_ItemDataList;
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		public virtual void Setup()
		{
			// Cell size comes from the prefab's rect, so all cells share one size.
			m_ItemWidth = m_ItemIconPrefab.GetComponent<RectTransform>().rect.width;
			m_ItemHeight = m_ItemIconPrefab.GetComponent<RectTransform>().rect.height;

			m_ItemDataList = new List<ScrollItemData>();

			m_DispItemList = new List<DispItem>();
			m_ActiveDispItemList = new List<DispItem>();
			m_EmptyDispItemList = new List<DispItem>();

			m_ScrollRect = GetComponent<ScrollRect>();
			m_ScrollRectTransform = m_ScrollRect.GetComponent<RectTransform>();
			m_Content = m_ScrollRect.content;
			m_ScrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);

			m_ItemDataList.Clear();

			if (m_VerticalBar != null)
			{
				// The bar starts hidden at the top (value 1); RebuildScroll shows it once the
				// content is taller than the viewport.
				m_VerticalBar.gameObject.SetActive(false);
				m_VerticalBar.value = 1.0f;
				m_VerticalBar.onValueChanged.AddListener(OnVerticalScrollBarValueChanged);
			}

			SetScrollNormalizedPosition(1.0f);

			m_CurrentScrollX = -1;
			m_CurrentScrollY = -1;

			// Pool size depends on the viewport height; if the viewport has no height yet,
			// CalcViewItemMax keeps the previous counts and no icons are built.
			CalcViewItemMax();
			m_IsDirty = true;
		}

		/// <summary>
		/// 再構築
		/// </summary>
		protected virtual void RebuildScroll()
		{
			InstantiateItem();

			// スクロールサイズ更新
			int h = (m_ItemDataList.Count + m_ViewItemStartIdx) / m_DispItemMaxX;
			// Rounds up to whole rows: 10 entries at 3 per row gives 3 full rows plus a remainder
			// of 1, so 4 rows.
			if ((m_ItemDataList.Count + m_ViewItemStartIdx) % m_DispItemMaxX > 0)
			{
				h++;
			}
			// Height is rows × (item height + spacing) + top and bottom margin − one trailing
			// spacing; 4 rows of 100 with spacing 10 and margin 20 gives 440 + 40 − 10 = 470.
			m_Content.sizeDelta = new Vector2(m_Content.sizeDelta.x, (h * (m_ItemHeight + m_SpaceY) + (m_MarginY * 2)) - m_SpaceY);

			m_ScrollMaxVertical = m_Content.rect.height - m_ScrollRect.viewport.rect.height;
			if (m_VerticalBar != null)
			{
				// When the content is shorter than the viewport, the bar is hidden and the
				// viewport fills the whole ScrollRect.
				if (m_Content.rect.height < m_ScrollRect.viewport.rect.height)
				{
					m_VerticalBar.gameObject.SetActive(false);
					m_ScrollRect.viewport.anchorMin = new Vector2(0, 0);
					m_ScrollRect.viewport.anchorMax = new Vector2(1, 1);
					m_ScrollRect.viewport.sizeDelta = new Vector2(0, 0);
					m_ScrollRect.viewport.anchoredPosition = Vector2.zero;
				}
				else
				{
					m_VerticalBar.gameObject.SetActive(true);

					m_ScrollRect.viewport.anchorMin = new Vector2(0, 0);
					m_ScrollRect.viewport.anchorMax = new Vector2(1, 1);
					// Otherwise the viewport is narrowed by the bar's width so items do not sit
					// under the bar.
					m_ScrollRect.viewport.sizeDelta = new Vector2(-m_VerticalBar.GetComponent<RectTransform>().sizeDelta.x, 0);
					m_ScrollRect.viewport.anchoredPosition = Vector2.zero;
				}
			}

			// 項目なしが存在する
			if (m_EmptyObj != null)
			{
				// The empty-state object is toggled only when its state must change; blank leading
				// cells count as content.
				if (m_ItemDataList.Count + m_ViewItemStartIdx <= 0 && !m_EmptyObj.activeSelf)
				{
					m_EmptyObj.SetActive(true);
				}
				else if (m_ItemDataList.Count + m_ViewItemStartIdx > 0 && m_EmptyObj.activeSelf)
				{
					m_EmptyObj.SetActive(false);
				}
			}

			m_IsDirty = false;
		}

		/// <summary>
		/// レイアウト後更新
		/// </summary>
		public virtual void LateUpdate()
		{
			// Layout work is batched here, so several AddItem calls in one frame cause one
			// rebuild.
			if (m_IsDirty)
			{
				RebuildScroll();
				UpdateItemPosition();
			}

			// A target row deferred by SetScrollValueFromIdx is retried every frame until the
			// content becomes scrollable.
			if (m_ReserveSetIdx != -1)
			{
				SetScrollValueFromIdx(m_ReserveSetIdx);
			}

			// スクロールバーのサイズ調整
			if (m_Content != null && m_VerticalBar != null)
			{
				if (m_Content.rect.height > 0)
				{
					// t is the visible content height; it shrinks by the amount pulled past either
					// end, so the handle shrinks during elastic over-scroll.
					float t = m_ScrollRect.viewport.rect.height;

					// 上下にオーバーしたときのスクロールバーのサイズ調整
					if (m_Content.anchoredPosition.y < 0)
					{
						// Over-scrolled above the top, y is negative, so adding it reduces t: a
						// 400 viewport with y −50 gives 350, and with 1000 of content the size is
						// 0.35.
						t += m_ScrollRect.content.anchoredPosition.y;
					}
					else
					{
						// Past the bottom, the excess beyond the maximum scroll is subtracted
						// instead.
						if (m_ScrollRect.content.anchoredPosition.y > m_ScrollRect.content.rect.height - m_ScrollRect.viewport.rect.height)
						{
							t -= m_ScrollRect.content.anchoredPosition.y - (m_ScrollRect.content.rect.height - m_ScrollRect.viewport.rect.height);
						}
					}

					m_VerticalBar.size = t / m_Content.rect.height;

					RectTransform barTransform = m_VerticalBar.GetComponent<RectTransform>();
					// Example: a bar 300 high at size 0.05 would draw 15, which is below 32, so
					// size becomes 32/300.
					if (barTransform.rect.height * m_VerticalBar.size < VERTICAL_SCROLLBAR_MINHEIGHT)
					{
						m_VerticalBar.size = VERTICAL_SCROLLBAR_MINHEIGHT / barTransform.rect.height;
					}
				}
			}

			if (m_ScrollRect == null)
			{
				m_ScrollRect = GetComponent<ScrollRect>();
			}
		}

		/// <summary>
		/// アイテム追加
		/// </summary>
		/// <param name="item"></param>
		public virtual void AddItem(ScrollItemData item)
		{
			// Only appends and flags; icons and content size update in the next LateUpdate.
			m_ItemDataList.Add(item);
			m_IsDirty = true;
		}

		public ScrollItemIcon GetItemInst(int idx)
		{
			// idx indexes the icon pool, not the data list; pool slots are reused, so the icon at
			// an index can show different data after scrolling.
			if (m_DispItemList.Count <= idx)
			{
				return null;
			}

			return m_DispItemList[idx].m_ItemIconObject;
		}

		/// <summary>
		/// 全て削除
		/// </summary>
		public virtual void RemoveAll()
		{
			m_ScrollMaxVertical = 0;

			if (m_DispItemList != null)
			{
				for (int i = 0; i < m_DispItemList.Count; i++)
				{
					m_DispItemList[i].m_ItemIconObject.Destroy();
					GameObject.Destroy(m_DispItemList[i].m_ItemIconObject.gameObject);
				}
			}

			// The whole pool and all data are discarded, so the next build starts from an empty
			// pool.
			m_ItemDataList = new List<ScrollItemData>();

			m_DispItemList = new List<DispItem>();
			m_EmptyDispItemList = new List<DispItem>();
			m_ActiveDispItemList = new List<DispItem>();

			m_ItemDataList.Clear();

			// 初期化
			SetScrollNormalizedPosition(1.0f);
			// Rebuilt at once instead of waiting for LateUpdate, so the content height and empty
			// object update immediately.
			RebuildScroll();

			m_CurrentScrollX = -1;
			m_CurrentScrollY = -1;
		}

		/// <summary>
		/// 全て削除(データだけ)
		/// </summary>
		public void RemoveAllData()
		{
			m_ScrollMaxVertical = 0;
			// Stops inertia so the ScrollRect does not keep moving over the emptied content.
			m_ScrollRect.velocity = Vector2.zero;
			// Normalized 0 is the bottom; SetScrollNormalizedPosition replaces it with 1 when
			// there is nothing to scroll.
			SetScrollNormalizedPosition(0);

			// 表示されているものは残しておく。
			m_ItemDataList.Clear();

			m_IsDirty = true;

			// Refresh hides the icons and returns them to the pool; the instances stay for reuse.
			Refresh();
		}

		/// <summary>
		/// 表示更新
		/// </summary>
		public void Refresh()
		{
			for (int i = 0; i < m_EmptyDispItemList.Count; i++)
			{
				m_EmptyDispItemList[i].m_ItemIconObject.GameObject.SetActive(false);
			}

			// Each active item is marked not visible and returned to the empty list before that
			// list is cleared.
			for (int i = 0; i < m_ActiveDispItemList.Count; i++)
			{
				m_ActiveDispItemList[i].m_Visible = false;
				m_EmptyDispItemList.Add(m_ActiveDispItemList[i]);
				m_ActiveDispItemList[i].m_ItemIconObject.gameObject.SetActive(false);
			}
			m_ActiveDispItemList.Clear();

			// With the cell position reset, the next UpdateItemPosition fills every visible cell
			// with current data.
			m_CurrentScrollX = -1;
			m_CurrentScrollY = -1;

			m_IsDirty = true;
		}

		/// <summary>
		/// 強制更新
		/// </summary>
		public void ForceApply()
		{
			// Only icons currently showing an entry re-read their data.
			for (int i = 0; i < m_DispItemList.Count; i++)
			{
				if (!m_DispItemList[i].m_Visible)
				{
					continue;
				}

				m_DispItemList[i].m_ItemIconObject.Refresh();
			}
		}

		/// <summary>
		/// スクロール値変更
		/// </summary>
		/// <param name="value"></param>
		protected void OnVerticalScrollBarValueChanged(float value)
		{
			if (m_ItemDataList.Count <= 0)
			{
				return;
			}
			if (m_ScrollMaxVertical <= 0)
			{
				return;
			}

			if (m_VerticalBar != null)
			{
				// Bar value 1 is the top: 1 puts the content at 0 and 0 puts it at
				// m_ScrollMaxVertical; for example, 0.25 with a maximum of 800 gives 600.
				m_Content.localPosY((1 - value) * m_ScrollMaxVertical);
			}
			UpdateItemPosition();
		}

		public void OnScrollRectValueChanged(Vector2 scrollPosition)
		{
			if (m_ItemDataList.Count <= 0)
			{
				return;
			}
			if (m_ScrollMaxVertical <= 0)
			{
				return;
			}

			if (m_VerticalBar != null)
			{
				// Inverse of the bar mapping: content y 600 with a maximum of 800 gives 0.25.
				m_VerticalBar.value = 1.0f - m_Content.localPosition.y / m_ScrollMaxVertical;
			}
			UpdateItemPosition();
		}

		/// <summary>
		/// スクロール初期位置設定
		/// </summary>
		/// <param name="position"></param>
		public virtual void SetScrollNormalizedPosition(float position)
		{
			// Rebuilds first so m_ScrollMaxVertical matches the current entry count.
			if (m_IsDirty)
			{
				RebuildScroll();
			}

			if (m_ScrollMaxVertical <= 0)
			{
				// With nothing to scroll, the position is pinned to the top.
				position = 1.0f;
			}

			m_ScrollRect.verticalNormalizedPosition = position;
			if (m_VerticalBar != null)
			{
				m_VerticalBar.value = position;
			}

			// Flags a rebuild so LateUpdate repositions icons for the new offset.
			m_IsDirty = true;
		}

		/// <summary>
		/// 座標設定
		/// </summary>
		/// <param name="value"></param>
		public void SetScrollValue(float value)
		{
			if (m_IsDirty)
			{
				RebuildScroll();
			}

			if (m_ScrollMaxVertical > 0)
			{
				// Clamped to the scroll range only when scrolling is possible; otherwise the value
				// is applied as given.
				value = Mathf.Clamp(value, 0, m_ScrollMaxVertical);
			}

			// x is reset to 0; y is the offset from the top.
			m_Content.anchoredPosition = new Vector2(0, value);

			// The bar follows the content only when one is assigned and there is room to scroll.
			if (m_VerticalBar != null && m_ScrollMaxVertical > 0)
			{
				m_VerticalBar.value = 1.0f - m_Content.localPosition.y / m_ScrollMaxVertical;
			}
			m_IsDirty = true;
		}

		/// <summary>
		/// グリッド上の座標から座標設定
		/// </summary>
		/// <param name="idx"></param>
		public void SetScrollValueFromIdx(int idx)
		{
			// Until the content is scrollable, the request is stored in m_ReserveSetIdx and
			// LateUpdate retries it.
			if (m_ScrollMaxVertical <= 0)
			{
				m_ReserveSetIdx = idx;
				return;
			}

			if (m_IsDirty)
			{
				RebuildScroll();
			}

			// idx is taken as a row: row 3 with a pitch of 110 and a top margin of 20 gives 350,
			// which is then clamped to the scroll range.
			float value = Mathf.Clamp((idx) * (m_ItemHeight + m_SpaceY) + m_MarginY, 0, m_ScrollMaxVertical);
			SetScrollValue(value);
			// Clearing the reservation stops LateUpdate retrying.
			m_ReserveSetIdx = -1;
		}

		/// <summary>
		/// 現在のスクロール値取得
		/// </summary>
		/// <returns></returns>
		public float GetScrollValue()
		{
			// Same axis as SetScrollValue: 0 at the top, growing as the list scrolls down.
			return m_Content.localPosition.y;
		}

		/// <summary>
		/// 表示できる個数計算
		/// </summary>
		protected void CalcViewItemMax()
		{
			float w = m_ScrollRect.viewport.rect.width;
			float h = m_ScrollRect.viewport.rect.height;

			if (h <= 0.0f)
			{
				return;
			}

			// 広く表示するため、上下２つ名を余分に表示する。
			m_DispItemMaxY = (int)(h / (m_ItemHeight + m_SpaceY)) + 2;

			// A viewport 500 high with items of 100 and spacing 10 gives 4 + 2 = 6 rows; at 3 per
			// row the pool holds up to 18 icons.
			m_DispItemMax = m_DispItemMaxX * m_DispItemMaxY;

			m_MarginX = (m_Content.rect.width - ((m_ItemWidth + m_SpaceX) * m_DispItemMaxX)) * 0.5f;
		}

		/// <summary>
		/// アイテム作成
		/// </summary>
		protected virtual void InstantiateItem()
		{
			// The pool grows only up to the smaller of the window's cell count and the entry
			// count, and never shrinks here; new icons start hidden in the empty list.
			while (m_DispItemList.Count < m_DispItemMax && m_DispItemList.Count < m_ItemDataList.Count)
			{
				DispItem t = new DispItem();

				// 適当に
				t.m_Idx = m_ItemDataList.Count - 1;
				t.m_Visible = false;
				t.m_PositionX = (m_ItemDataList.Count - 1) % m_DispItemMaxX;
				t.m_PositionY = (m_ItemDataList.Count - 1) / m_DispItemMaxY;

				// Top-left pivot and anchors let UpdateItemPosition place each icon by positive x
				// and negative y from the content's top-left corner.
				var icon = Instantiate(m_ItemIconPrefab, m_Content);
				icon.Scroll = this;
				icon.RectTransform.pivot = new Vector2(0.0f, 1.0f);
				icon.RectTransform.anchorMin = new Vector2(0.0f, 1.0f);
				icon.RectTransform.anchorMax = new Vector2(0.0f, 1.0f);
				icon.RectTransform.localScale = Vector3.one;
				// Each icon's click and hold events go to the virtual handlers below, for
				// subclasses to override.
				icon.OnClickIcon += OnClickIconCallBack;
				icon.OnHoldIcon += OnHoldIconCallBack;
				icon.GameObject.SetActive(false);
				t.m_ItemIconObject = icon;

				m_DispItemList.Add(t);

				m_EmptyDispItemList.Add(t);
			}
		}

		/// <summary>
		/// ボタンアイテムクリック
		/// </summary>
		/// <param name="icon"></param>
		protected virtual void OnClickIconCallBack(ScrollItemIcon icon)
		{
		}

		/// <summary>
		/// ボタンアイテム長押し
		/// </summary>
		/// <param name="icon"></param>
		protected virtual void OnHoldIconCallBack(ScrollItemIcon icon)
		{
		}

		/// <summary>
		/// スクロール位置関連のオブジェクトの更新
		/// </summary>
		protected virtual void UpdateItemPosition()
		{
			// Maps the content offset to the top-left visible cell, culls active icons outside the
			// window of m_DispItemMaxX by m_DispItemMaxY cells, then fills empty cells in that
			// window from the pool.
			Vector2 p = m_Content.anchoredPosition;

			// Centres the columns: content width minus all column widths and gaps, plus one gap,
			// halved.
			m_MarginX = (m_Content.rect.width - ((m_ItemWidth + m_SpaceX) * m_DispItemMaxX) + m_SpaceX) * 0.5f;

			// 左上から始まる。
			// 上から始まっているのは、0を上にしているため・・・
			int scrollX = (int)((p.x - m_MarginX) / (m_ItemWidth + m_SpaceX));
			// Example: y 230, top margin 20 and pitch 110 give (230 − 10) / 110 = 2, so row 2
			// starts the window.
			int scrollY = (int)((p.y - (m_MarginY * 0.5f)) / (m_ItemHeight + m_SpaceY));

			// オーバースクロールはカット
			if (scrollX < 0)
			{
				// Negative offsets from pulling past the top or left edge clamp to the first
				// column or row.
				scrollX = 0;
			}
			if (scrollY < 0)
			{
				scrollY = 0;
			}

			// 変化なしは無視
			if (m_CurrentScrollX == scrollX && m_CurrentScrollY == scrollY)
			{
				// Scrolling within the same cell does no work.
				return;
			}

			// スクロール位置を更新
			m_CurrentScrollX = scrollX;
			m_CurrentScrollY = scrollY;

			// 外にいったやつを消す
			while (m_ActiveDispItemList.Count > 0)
			{
				// Culls from the front only while the first item is out of view; because of the
				// row-then-column order, stale items gather at the ends.
				int t = 0;
				if (CheckOutOfView(m_ActiveDispItemList[t]))
				{
					HideItem(m_ActiveDispItemList[t]);
					m_EmptyDispItemList.Add(m_ActiveDispItemList[t]);
					m_ActiveDispItemList.RemoveAt(t);
				}
				else
				{
					break;
				}
			}
			while (m_ActiveDispItemList.Count > 0)
			{
				// The same culling from the back of the list.
				int t = m_ActiveDispItemList.Count - 1;
				if (CheckOutOfView(m_ActiveDispItemList[t]))
				{
					HideItem(m_ActiveDispItemList[t]);
					m_EmptyDispItemList.Add(m_ActiveDispItemList[t]);
					m_ActiveDispItemList.RemoveAt(t);
				}
				else
				{
					break;
				}
			}

			// 画面内の要素をいれる
			for (int t = 0; t < m_DispItemMaxY; t++)
			{
				// Each cell of the window is visited in row-major order; cells before
				// m_ViewItemStartIdx, outside the column range or past the last entry are skipped.
				for (int k = 0; k < m_DispItemMaxX; k++)
				{
					// スクロール座標に応じて除外する区画がある場合、除外する
					if (m_DispItemMaxX * (m_CurrentScrollY + t) + (m_CurrentScrollX + k) < m_ViewItemStartIdx)
					{
						continue;
					}

					// 画面外にいくと、index以下がマイナスになるためまずX座標をみて画面外を判定する
					if (m_CurrentScrollX + k < 0 ||
						m_CurrentScrollX + k >= m_DispItemMaxX ||
						scrollY + t < 0 ||
						m_ItemDataList.Count + m_ViewItemStartIdx <= (m_CurrentScrollY + t) * m_DispItemMaxX + (m_CurrentScrollX + k))
					{
						continue;
					}

					// 表示する場所を探す
					int targetIndex = m_ActiveDispItemList.Count;
					for (int l = 0; l < m_ActiveDispItemList.Count; l++)
					{
						if (!m_ActiveDispItemList[l].m_Visible)
						{
							continue;
						}

						if (m_ActiveDispItemList[l].m_PositionX == m_CurrentScrollX + k &&
							m_ActiveDispItemList[l].m_PositionY == m_CurrentScrollY + t)
						{
							// すでにいる
							targetIndex = -1;
							break;
						}
						else if (m_ActiveDispItemList[l].m_PositionY > m_CurrentScrollY + t)
						{
							// YがXよりDataMaxX個先にあった場合、まだ未表示
							targetIndex = l;
							break;
						}
						else if (m_ActiveDispItemList[l].m_PositionX >= m_CurrentScrollX + k &&
							m_ActiveDispItemList[l].m_PositionY == m_CurrentScrollY + t)
						{
							// Yは同じだけど、Xが現在の探索点より先にある。
							targetIndex = l;
							break;
						}
					}

					// 場所が見つかったので表示する
					if (targetIndex > -1)
					{
						int pos_x = m_CurrentScrollX + k;
						int pos_y = m_CurrentScrollY + t;
						// Example: at 3 per row, cell (1, 2) with no leading blanks gives data
						// index 7.
						int index = m_DispItemMaxX * pos_y + pos_x - m_ViewItemStartIdx;
						if (m_EmptyDispItemList.Count > 0)
						{
							m_EmptyDispItemList[0].m_PositionX = pos_x;
							m_EmptyDispItemList[0].m_PositionY = pos_y;
							m_EmptyDispItemList[0].m_Idx = index;
							ShowItem(m_EmptyDispItemList[0]);

							// x is column × (width + spacing) + margin; y is −(row × (height +
							// spacing)) − top margin.
							m_EmptyDispItemList[0].m_ItemIconObject.RectTransform.anchoredPosition =
								new Vector2(
								pos_x * (m_ItemWidth + m_SpaceX) + m_MarginX,
								-pos_y * (m_ItemHeight + m_SpaceY) - m_MarginY);
							m_EmptyDispItemList[0].m_ItemIconObject.RectTransform.localScale = Vector3.one;

							m_EmptyDispItemList[0].m_ItemIconObject.SetItemData(m_ItemDataList[index]);

							// Inserting at targetIndex keeps the row-then-column order the culling
							// loops depend on.
							if (targetIndex < m_ActiveDispItemList.Count)
							{
								m_ActiveDispItemList.Insert(targetIndex, m_EmptyDispItemList[0]);
							}
							else
							{
								m_ActiveDispItemList.Add(m_EmptyDispItemList[0]);
							}
							m_EmptyDispItemList.RemoveAt(0);
						}
						else
						{
							// When every pooled icon is in use, the cell stays blank and only a
							// warning is logged.
							Debug.LogWarning("Item Object Pool is empty m_EmptyDispItemList.Count = " + m_EmptyDispItemList.Count + "m_ActiveDispItemList.Count = " + m_ActiveDispItemList.Count);
						}
					}
				}
			}
		}

		/// <summary>
		/// 画面外にいってるかチェック
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		protected bool CheckOutOfView(DispItem item)
		{
			// Hidden items always count as out of view, so culling removes them.
			if (!item.m_Visible)
			{
				return true;
			}

			// Out when outside the current window, or, in the next check, outside the grid or past
			// the last entry, for example after data was removed.
			if (item.m_PositionX < m_CurrentScrollX ||
				item.m_PositionX >= m_CurrentScrollX + m_DispItemMaxX ||
				item.m_PositionY < m_CurrentScrollY ||
				item.m_PositionY >= m_CurrentScrollY + m_DispItemMaxY)
			{
				return true;
			}

			// X座標しか見てないためY座標から外れるとマイナスが入る
			if (item.m_PositionX < 0 ||
				item.m_PositionX >= m_DispItemMaxX ||
				item.m_PositionY < 0 ||
				m_ItemDataList.Count + m_ViewItemStartIdx <= item.m_PositionY * m_DispItemMaxX + item.m_PositionX)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// アイテム非表示
		/// </summary>
		/// <param name="item"></param>
		protected virtual void HideItem(DispItem item)
		{
			item.m_Visible = false;
			item.m_ItemIconObject.gameObject.SetActive(false);
		}

		/// <summary>
		/// アイテム表示
		/// </summary>
		/// <param name="item"></param>
		protected virtual void ShowItem(DispItem item)
		{
			item.m_Visible = true;
			if (!item.m_ItemIconObject.GameObject.activeSelf)
			{
				item.m_ItemIconObject.GameObject.SetActive(true);
			}
			item.m_Visible = true;
		}

		/// <summary>
		/// 破棄
		/// </summary>
		public virtual void Destroy()
		{
			// Tears everything down through RemoveAll.
			RemoveAll();
		}

		/// <summary>
		/// -1 means no deferred scroll target.
		/// </summary>
		private int m_ReserveSetIdx = -1;

		/// <summary>
		/// One pooled icon, the grid cell (column, row) it occupies, the data index it shows and
		/// whether it is displayed.
		/// </summary>
		protected class DispItem
		{
			public int m_Idx;
			public int m_PositionX;
			public int m_PositionY;

			public ScrollItemIcon m_ItemIconObject;
			public bool m_Visible;
		}


		public void OnBeginDrag(PointerEventData eventData)
		{

		}

		public void OnDrag(PointerEventData eventData)
		{
			if (m_ScrollRect.vertical)
			{
				var rect = this.GetComponent<RectTransform>();

				Vector2 nowPoint;
				Vector2 prePoint;
				// Both the current point and the press point are converted into this object's
				// local space through the UI camera, so the distance is in UI units.
				RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, GameSystem.Inst.UICamera, out nowPoint);
				RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.pressPosition, GameSystem.Inst.UICamera, out prePoint);

				// 長押しのくじ判定をFlick判定としているため調整
				if (Vector2.SqrMagnitude(nowPoint - prePoint) > 32.0f*32.0f)
				{
					// Once the pointer is more than 32 units from where it went down (squared
					// distance against 32 × 32), hold is turned off on every child CustomButton so
					// the drag does not count as a long press.
					var cbArray = this.GetComponentsInChildren<CustomButton>();
					for (int i = 0; i < cbArray.Length; i++)
					{
						cbArray[i].ForceEnableHold(false);
					}
				}
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			// At drag end, every child CustomButton is forced to release.
			var cbArray = this.GetComponentsInChildren<CustomButton>();
			for (int i = 0; i < cbArray.Length; i++)
			{
				cbArray[i].ForceRelease();
			}
		}
	}

}
