/*
 * Shows a list of data items in a ScrollRectEx using a small pool of reused item views, and wraps
 * positions so the list repeats without end unless m_NotInfinite is set. Setup must run first: it
 * reads item size, works out how many slots fit in the viewport, hooks the page signal and applies
 * the movement mode, and AddItem then grows the content and marks the layout dirty. Each Update
 * adds one pooled view until enough exist and follows a drag to update m_NowSelect. When not
 * dragging and m_Adjust is set, it snaps or eases toward the selected item. LateUpdate advances
 * the ease and, when m_IsDirty is set, UpdateItemPosition fits views to the visible window of
 * positions, moving them between the active and empty lists. InfiniteScrollEx adds per-frame
 * switching of horizontal scrolling and the left and right button objects by item count.
 */
namespace Star.UI
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using UnityEngine.Events;
	using System;

	/// <summary>
	/// 無限スクロールコンポーネント.
	/// </summary>
	public class InfiniteScroll : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		/// <summary>
		/// Lower bound for m_MaxDispItem after Setup divides the viewport by the item size.
		/// </summary>
		const int MIN_DISP_ITEM = 3;	// 最低画面内に表示できるアイテム数
		/// <summary>
		/// OnUpdateEase raises any per-frame step smaller than this, in normalized scroll units, to
		/// this size so the ease does not crawl.
		/// </summary>
		const float MINSPEED = 0.01f;	// 最低スピード
		/// <summary>
		/// Compared with ScrollRectEx.DragTime in its own units; a drag shorter than this reserves
		/// a flick step when the drag ends.
		/// </summary>
		protected const float FLICK_THRESHOLD = 0.2f;	// フリックとみなすドラッグ時間

		/// <summary>
		/// スクロール方向.
		/// </summary>
		protected enum eScrollDirection
		{
			/// <summary>
			/// RefreshOverScroll, the over-correction in AdjustPosition and the button callbacks
			/// work on horizontal normalized values.
			/// </summary>
			Horizontal = 0,
			Vertical,
		}

		#region パーツ
		/// <summary>
		/// スクロールレクト.
		/// </summary>
		protected ScrollRectEx m_ScrollRect;
		#endregion

		#region インスペクタ項目
		/// <summary>
		/// 項目生成プレハブ.
		/// </summary>
		[SerializeField]
		private InfiniteScrollItem m_ItemPrefab = null;

		/// <summary>
		/// スクロール方向.
		/// </summary>
		[SerializeField]
		protected eScrollDirection m_Direction = eScrollDirection.Horizontal;

		/// <summary>
		/// 位置補正の有無.
		/// </summary>
		[SerializeField]
		protected bool m_Adjust = false;

		/// <summary>
		/// 補正スピード.
		/// </summary>
		[SerializeField]
		protected float m_AdjustSpeed = 10f;

		/// <summary>
		/// ページシグナル.
		/// </summary>
		[SerializeField]
		protected PageSignal m_Signal = null;
		#endregion

		#region 制御変数
		/// <summary>
		/// リスト内容.
		/// </summary>
		protected List<InfiniteScrollItemData> m_ItemList = new List<InfiniteScrollItemData>();

		/// <summary>
		/// スクロール量.
		/// </summary>
		protected float m_ScrollValue = 0f;

		/// <summary>
		/// スクロールMAX値.
		/// </summary>
		protected float m_ScrollMax = 0f;

		/// <summary>
		/// アイテムの幅.
		/// </summary>
		protected float m_ItemWidth = 0f;

		/// <summary>
		/// アイテムの高さ.
		/// </summary>
		protected float m_ItemHeight = 0f;

		/// <summary>
		/// 画面内に表示できる最大アイテム数.
		/// </summary>
		protected int m_MaxDispItem = MIN_DISP_ITEM;

		/// <summary>
		/// 表示用に用意したアイテム数.
		/// </summary>
		protected int m_DispItemNum = 0;

		/// <summary>
		/// 待機中のアイテム表示用インスタンス.
		/// </summary>
		protected List<InfiniteScrollItem> m_EmptyInstList = new List<InfiniteScrollItem>();

		/// <summary>
		/// 現在使われているアイテム表示用インスタンス.
		/// </summary>
		protected List<InfiniteScrollItem> m_ActiveInstList = new List<InfiniteScrollItem>();

		/// <summary>
		/// 現在選ばれているアイテムの位置指標(負数・正数を取る).
		/// </summary>
		protected int m_NowSelect = 0;

		/// <summary>
		/// 自動スクロール用累積移動量.
		/// </summary>
		protected float m_ScrollMove = 0f;

		/// <summary>
		/// 初期化終了フラグ.
		/// </summary>
		protected bool m_IsDonePrepare = false;

		/// <summary>
		/// 再更新フラグ.
		/// </summary>
		protected bool m_IsDirty = false;

		/// <summary>
		/// イージング中フラグ.
		/// </summary>
		protected bool m_IsEasing = false;

		/// <summary>
		/// イージング目標値.
		/// </summary>
		protected float m_EaseGoal = 0f;

		/// <summary>
		/// フリック予約中フラグ.
		/// </summary>
		protected bool m_IsReserveFlick = false;

		/// <summary>
		/// 無限スクロールじゃない.
		/// </summary>
		protected bool m_NotInfinite = false;
		#endregion

		#region Getter
		/// <summary>
		/// 現在の項目位置を返却.
		/// </summary>
		public int GetNowSelect()
		{
			// A position index that is not wrapped: in endless mode it can be negative or larger
			// than the item count.
			return m_NowSelect;
		}

		/// <summary>
		/// 現在の項目データインデックスを取得.
		/// </summary>
		public int GetNowSelectDataIdx()
		{
			// Endless mode wraps the position into 0..Count-1. Example: Count 5 and m_NowSelect -7
			// give -7 % 5 = -2, because C# remainder keeps the dividend's sign, and the loop adds
			// 5 to give 3.
			if(m_NotInfinite == false)
			{
				int idx = m_NowSelect % m_ItemList.Count;
				if(m_ItemList.Count > 0)
				{
					while(idx < 0) {	idx += m_ItemList.Count;	}
				}
				return idx;
			}
			else
			{
				// Finite mode clamps the position to the first or last item instead of wrapping.
				int idx = m_NowSelect;
				if(idx < 0) {	return 0;	}
				else if(idx >= m_ItemList.Count) {	return idx = m_ItemList.Count - 1;	}
				return idx;
			}
		}

		/// <summary>
		/// スクロール具合を取得.
		/// </summary>
		public float GetNormalizedScrollValue()
		{
			// Reads whichever normalized position matches m_Direction, from 0 to 1 inside the
			// content bounds.
			if(m_Direction == eScrollDirection.Horizontal)
			{
				return m_ScrollRect.horizontalNormalizedPosition;
			}
			return m_ScrollRect.verticalNormalizedPosition;
		}
		#endregion

		#region Setter
		/// <summary>
		/// 無限対応オフセットフラグを設定.
		/// </summary>
		public void SetNotInfiniteFlag(bool flg)
		{
			// Endless mode turns off inertia and allows unrestricted movement so the content can
			// move past its ends and be wrapped back. Finite mode restores inertia and elastic
			// bounds. m_ScrollRect must be set, so this relies on Setup having run.
			m_NotInfinite = flg;
			if(m_NotInfinite == false)
			{
				m_ScrollRect.inertia = false;
				m_ScrollRect.movementType = ScrollRect.MovementType.Unrestricted;
			}
			else
			{
				m_ScrollRect.inertia = true;
				m_ScrollRect.movementType = ScrollRect.MovementType.Elastic;
			}
		}
		#endregion

		#region イベント
		/// <summary>
		/// Raised by SetNowSelect only when m_NowSelect actually changes.
		/// </summary>
		public event Action OnChangedCurrent;
		/// <summary>
		/// Raised while dragging, on each easing step, when an adjust starts and on scroll value
		/// changes outside a drag.
		/// </summary>
		public event Action OnDragAction;
		#endregion


		#region アイテムの追加・削除
		/// <summary>
		/// セットアップ.
		/// </summary>
		public virtual void Setup(float width)
		{
			// This overload takes the item width from the caller; only the height comes from the
			// prefab rect.
			m_ScrollRect = GetComponent<ScrollRectEx>();

			m_IsDonePrepare = true;

			RectTransform tmpRectTra = m_ItemPrefab.GetComponent<RectTransform>();
			m_ItemWidth = width;
			m_ItemHeight = tmpRectTra.rect.height;

			if(m_Direction == eScrollDirection.Horizontal)
			{
				// One more slot than whole items fit, to cover a partly visible item. Example:
				// viewport 800 and width 300 give (int)2.67 + 1 = 3.
				m_MaxDispItem = (int)(m_ScrollRect.viewport.sizeDelta.x / m_ItemWidth) + 1;
			}
			else
			{
				m_MaxDispItem = (int)(m_ScrollRect.viewport.sizeDelta.y / m_ItemHeight) + 1;
			}

			if(m_MaxDispItem < MIN_DISP_ITEM) {	m_MaxDispItem = MIN_DISP_ITEM;	}

			if(m_Signal != null)
			{
				// Each Setup call adds this handler again.
				m_Signal.OnClickButton += OnClickSignalCallBack;
			}

			// Applies the inertia and movement type for the current flag now that m_ScrollRect
			// exists.
			SetNotInfiniteFlag(m_NotInfinite);
		}
		/// <summary>
		/// セットアップ.
		/// </summary>
		public virtual void Setup()
		{
			// Same as Setup(width), except that both width and height come from the prefab rect.
			m_ScrollRect = GetComponent<ScrollRectEx>();

			m_IsDonePrepare = true;

			RectTransform tmpAnchorUp = m_ItemPrefab.GetComponent<RectTransform>();
			m_ItemWidth = tmpAnchorUp.rect.width;
			m_ItemHeight = tmpAnchorUp.rect.height;

			if(m_Direction == eScrollDirection.Horizontal)
			{
				m_MaxDispItem = (int)(m_ScrollRect.viewport.sizeDelta.x / m_ItemWidth) + 1;
			}
			else
			{
				m_MaxDispItem = (int)(m_ScrollRect.viewport.sizeDelta.y / m_ItemHeight) + 1;
			}

			if(m_MaxDispItem < MIN_DISP_ITEM) {	m_MaxDispItem = MIN_DISP_ITEM;	}

			if(m_Signal != null)
			{
				m_Signal.OnClickButton += OnClickSignalCallBack;
			}

			SetNotInfiniteFlag(m_NotInfinite);
		}

		/// <summary>
		/// 毎フレーム.
		/// </summary>
		protected virtual void Update()
		{
			// Nothing happens before the first AddItem; this also keeps the index wrapping below
			// from dividing by a zero count.
			if(m_ItemList.Count == 0) {	return;	}

			// The pool grows by only one view per frame until m_MaxDispItem exist. Until then
			// UpdateItemPosition may run short and set m_IsDirty again.
			if(m_DispItemNum < m_MaxDispItem)
			{
				InfiniteScrollItem tmpItem = Instantiate(m_ItemPrefab,m_ScrollRect.content,false);
				// Anchors at the content's top-left corner, so the anchoredPosition values set in
				// UpdateItemPosition are measured from that corner.
				tmpItem.RectTransform.anchorMin = new Vector2(0f,1f);
				tmpItem.RectTransform.anchorMax = new Vector2(0f,1f);
				// DataIdx -1 marks the view as holding no data, so its first use always calls
				// Apply.
				tmpItem.DataIdx = -1;
				m_EmptyInstList.Add(tmpItem);
				tmpItem.Setup();
				tmpItem.GameObject.SetActive(false);
				tmpItem.Scroll = this;
				m_DispItemNum ++;
			}

			//ドラッグ中
			if(m_ScrollRect.IsDrag == true)
			{
				// Drag branch: it keeps m_NowSelect tracking the content position, cancels any
				// ease, and adds previous minus new scroll value to m_ScrollMove for the flick
				// check.
				OnDragAction.Call();

				//これ以上経過した場合フリック速度とみなしフリック判定を予約しない
				if(m_ScrollRect.DragTime < FLICK_THRESHOLD) {	m_IsReserveFlick = true;	}
				else {	m_IsReserveFlick = false;	}

				//演出無効、スクロールを移動
				StopEase();

				//スクロール具合を算出
				float tmpScrollValue = m_ScrollValue;
				float tmpItemScale = m_ItemWidth;
				// Horizontal content moves toward negative x as the user scrolls forward, so x is
				// negated; vertical content y grows as it scrolls down.
				m_ScrollValue = -m_ScrollRect.content.localPosition.x;
				if(m_Direction == eScrollDirection.Vertical)
				{
					tmpItemScale = m_ItemHeight;
					m_ScrollValue = m_ScrollRect.content.localPosition.y;
				}
				// The int cast truncates toward zero, so negative values subtract one to reach the
				// slot to the left. Example: value -50 and size 200 give (int)-0.25 = 0, then -1.
				// At -200 the result is -2.
				int nowSelect = (int)(m_ScrollValue / tmpItemScale);

				//こちらへきたら絶対負数
				if(m_ScrollValue < 0)
				{
					nowSelect = (int)(m_ScrollValue / tmpItemScale) - 1;
				}
				// Sets m_IsDirty and raises events only if the slot changed.
				SetNowSelect(nowSelect);

				//自動スクロール用計算
				m_ScrollMove += (tmpScrollValue - m_ScrollValue);
			} //補正中
			else if(m_Adjust == true && m_ScrollRect.IsDrag == false)
			{
				// Runs every frame that adjust is on and no drag is active, not only once after
				// release.
				float tmpItemScale = m_ItemWidth;
				m_ScrollValue = -m_ScrollRect.content.localPosition.x;
				if(m_Direction == eScrollDirection.Vertical)
				{
					tmpItemScale = m_ItemHeight;
					m_ScrollValue = m_ScrollRect.content.localPosition.y;
				}
				
				//フリック逐次スクロール
				if(m_IsReserveFlick == true)
				{
					// A short flick of under half an item moves one item against the sign of
					// m_ScrollMove. Example: the content is dragged forward 40 px with width 300,
					// so m_ScrollMove is -40 and (int)(-40/40) = -1 gives m_NowSelect + 1. Longer
					// drags keep the slot already found from the position.
					float moveAbs = Mathf.Abs(m_ScrollMove);
					if(moveAbs > 0.001f && moveAbs < tmpItemScale * 0.5f)
					{
						SetSelectIdx(m_NowSelect - (int)(m_ScrollMove / Mathf.Abs(moveAbs)),true);
					}
					// Called after every reserved flick, whether or not a step was taken.
					ForceEnableHoldAllButton();
					m_IsReserveFlick = false;
				}
				// Reset so the next drag's flick check starts from zero.
				m_ScrollMove = 0f;
				// Recomputes the target every idle frame. For horizontal scrolling, m_IsEasing
				// keeps it from changing a running ease.
				AdjustPosition();
				// Marks the layout dirty so LateUpdate positions the views after this frame's
				// scroll change.
				m_IsDirty = true;
			}
		}

		/// <summary>
		/// LateUpdate.
		/// </summary>
		protected virtual void LateUpdate()
		{
			// The ease moves first, so the layout below sees this frame's scroll position.
			OnUpdateEase();

			if(m_IsDirty == true)
			{
				// Cleared before the update because UpdateItemPosition sets it again when the pool
				// runs out.
				m_IsDirty = false;
				UpdateItemPosition();
			}
		}

		/// <summary>
		/// 位置補正.
		/// </summary>
		private void AdjustPosition(bool immediate=false)
		{
			if(m_Direction == eScrollDirection.Vertical)
			{
				//スクロール位置
				float scrollPos = 0.5f;
				// When the content is not taller than the viewport, 0.5 stays the target.
				if(m_ScrollRect.content.sizeDelta.y > m_ScrollRect.viewport.sizeDelta.y)
				{
					// The normalized position that centres slot m_NowSelect. Example: height 100,
					// viewport 300, content 1000, slot 4 give (400 - 150 + 50) / 700 ≈ 0.43.
					scrollPos = ((m_NowSelect * m_ItemHeight) - m_ScrollRect.viewport.rect.height * 0.5f + m_ItemHeight * 0.5f) / (m_ScrollRect.content.sizeDelta.y - m_ScrollRect.viewport.sizeDelta.y);
				}
				
				//ドラッグによるスクロール値変更
				if(immediate == true)
				{
					m_ScrollRect.verticalNormalizedPosition = scrollPos;
				}
				else
				{
					// When not immediate, the vertical path sets no scroll position here; it only
					// raises OnDragAction.
					OnDragAction.Call();
				}
			}
			else
			{
				// Wraps first so the current normalized value is compared in range.
				RefreshOverScroll();

				//スクロール位置
				float scrollPos = 0f;
				if(m_ScrollRect.content.rect.width > m_ScrollRect.viewport.rect.width)
				{
					// Same centring formula using the wrapped data index. Example: width 200,
					// viewport 600, content 2000, index 3 give (600 - 300 + 100) / 1400 ≈ 0.29.
					scrollPos = ((GetNowSelectDataIdx() * m_ItemWidth) - m_ScrollRect.viewport.rect.width * 0.5f + m_ItemWidth * 0.5f) / (m_ScrollRect.content.rect.width - m_ScrollRect.viewport.rect.width);
				}

				//ドラッグによるスクロール値変更
				if(immediate == true)
				{
					m_ScrollRect.horizontalNormalizedPosition = scrollPos;
					// An immediate jump also cancels any running ease.
					StopEase();
				}
				else
				{
					if(m_IsEasing == false)
					{
						// If the target is more than half a normalized range away, allowing half
						// an item, it moves one full list length the other way so the ease goes
						// the short way round. Example: 10 items, width 200, viewport 600, current
						// 0.9 and index 0 give a target of -0.14, a gap under -0.5. The target
						// becomes (2000 - 300 + 100) / 1400 ≈ 1.29.
						if(m_NotInfinite == false)
						{
							//オーバー補正
							if(scrollPos - GetNormalizedScrollValue() - m_ItemWidth * 0.5f / m_ScrollRect.content.rect.width > 0.5f) scrollPos = ((GetNowSelectDataIdx() - m_ItemList.Count) * m_ItemWidth - m_ScrollRect.viewport.rect.width * 0.5f + m_ItemWidth * 0.5f) / (m_ScrollRect.content.rect.width - m_ScrollRect.viewport.rect.width);
							else if(scrollPos - GetNormalizedScrollValue() + m_ItemWidth * 0.5f / m_ScrollRect.content.rect.width < -0.5f) scrollPos = ((GetNowSelectDataIdx() + m_ItemList.Count) * m_ItemWidth - m_ScrollRect.viewport.rect.width * 0.5f + m_ItemWidth * 0.5f) / (m_ScrollRect.content.rect.width - m_ScrollRect.viewport.rect.width);
						}

						// A gap over 10 pixels of viewport width is eased; anything smaller snaps
						// at once.
						if(Mathf.Abs(scrollPos - m_ScrollRect.horizontalNormalizedPosition) * m_ScrollRect.viewport.rect.width > 10f)
						{
							OnDragAction.Call();
							ScrollEase(scrollPos);
						}
						else
						{
							m_ScrollRect.horizontalNormalizedPosition = scrollPos;
							StopEase();
						}
					}
				}
			}
		}

		/// <summary>
		/// 巻き戻し位置更新.
		/// </summary>
		protected void RefreshOverScroll()
		{				
			// Shifts the horizontal position by one list length, in normalized units, while it
			// lies outside 0..1. It moves m_EaseGoal by the same amount so a running ease keeps
			// the same place relative to the content.
			if(m_NotInfinite == false)
			{
				float sizeabsY = m_ScrollRect.content.rect.width - m_ScrollRect.viewport.rect.width;
				if(sizeabsY > 0f)
				{
					float tmpSpace = m_ItemList.Count * m_ItemWidth / sizeabsY;
					if(tmpSpace > 0f)
					{
						//端に行き場合折り返す
						while(m_ScrollRect.horizontalNormalizedPosition > 1f)
						{
							m_ScrollRect.horizontalNormalizedPosition -= tmpSpace;

							//イージング目標、巻き戻し分補正
							m_EaseGoal -= tmpSpace;
						}
						while(m_ScrollRect.horizontalNormalizedPosition < 0f)
						{
							m_ScrollRect.horizontalNormalizedPosition += tmpSpace;

							//イージング目標、巻き戻し分補正
							m_EaseGoal += tmpSpace;
						}
					}
				}
			}
		}

		/// <summary>
		/// スクロールイージング.
		/// </summary>
		protected void ScrollEase(float goal)
		{
			// Only records the target; OnUpdateEase moves toward it from LateUpdate.
			m_IsEasing = true;
			m_EaseGoal = goal;
		}

		/// <summary>
		/// イージング時間更新.
		/// </summary>
		protected void OnUpdateEase()
		{
			//イージング中
			if(m_IsEasing == true)
			{
				//移動スピード
				float speed = (m_EaseGoal - GetNormalizedScrollValue()) * m_AdjustSpeed * Time.deltaTime;

				//最低スピード以下の場合即座に移動
				float absSpeed = Mathf.Abs(speed);
				// Each step is the remaining distance times m_AdjustSpeed times deltaTime.
				// Example: 0.3 remaining, speed 10, 0.016 s give 0.048. A step under 0.001 ends
				// the ease and sets the horizontal position to the goal.
				if(absSpeed < 0.001f)
				{
					m_IsEasing = false;
					OnCompleteEase();
					m_ScrollRect.horizontalNormalizedPosition = m_EaseGoal;

					//視線
					OnDragAction.Call();

					return;
				}
				// Keeps the sign but raises the size. Example: -0.004 becomes -0.01.
				if(absSpeed < MINSPEED)
				{
					speed = MINSPEED * speed / absSpeed;
					absSpeed = MINSPEED;
				}

				//スクロール移動
				if(m_Direction == eScrollDirection.Vertical)
				{
					// If the goal is within one step, it lands exactly on it instead of
					// overshooting.
					if(Mathf.Abs(m_EaseGoal - m_ScrollRect.verticalNormalizedPosition) <= absSpeed)
					{
						m_IsEasing = false;
						OnCompleteEase();
						m_ScrollRect.verticalNormalizedPosition = m_EaseGoal;
					}
					else
					{
						m_ScrollRect.verticalNormalizedPosition += speed;
					}
				}
				else
				{
					if(Mathf.Abs(m_EaseGoal - m_ScrollRect.horizontalNormalizedPosition) <= absSpeed)
					{
						m_IsEasing = false;
						OnCompleteEase();
						m_ScrollRect.horizontalNormalizedPosition = m_EaseGoal;
					}
					else
					{
						m_ScrollRect.horizontalNormalizedPosition += speed;
					}
				}

				//視線
				OnDragAction.Call();
			}
		}

		/// <summary>
		/// コールバック.
		/// </summary>
		protected void OnCompleteEase()
		{
			// Ending an ease only clears the easing flag.
			StopEase();
		}

		/// <summary>
		/// イージング演出を停止.
		/// </summary>
		protected void StopEase()
		{
			m_IsEasing = false;
		}

		/// <summary>
		/// スクロール値が変更されたとき.
		/// </summary>
		public void OnScrollValueChanged()
		{
			//ドラッグで無ければ視線移動
			if(m_ScrollRect.IsDrag == false)
			{
				// Outside a drag the event is raised here; during a drag Update raises it.
				OnDragAction.Call();
			}
			// Marks the layout dirty for LateUpdate.
			m_IsDirty = true;
		}

		/// <summary>
		/// アイテム位置更新.
		/// </summary>
		public void UpdateItemPosition()
		{
			// Does nothing before Setup or while the list is empty.
			if(m_IsDonePrepare == true && m_ItemList.Count > 0)
			{
				//スクロール具合を算出
				float tmpItemScale = m_ItemWidth;
				m_ScrollValue = -m_ScrollRect.content.localPosition.x;
				if(m_Direction == eScrollDirection.Vertical)
				{
					tmpItemScale = m_ItemHeight;
					m_ScrollValue = m_ScrollRect.content.localPosition.y;
				}
				
				// Same floored slot calculation as in the drag branch of Update.
				int nowSelect = (int)(m_ScrollValue / tmpItemScale);
			
				//こちらへきたら絶対負数
				if(m_ScrollValue < 0)
				{
					nowSelect = (int)(m_ScrollValue / tmpItemScale) - 1;
				}
				// Moves back half the slot count so the window surrounds the current slot.
				// Example: 5 slots at slot 7 start at 5, giving positions 5 to 9.
				nowSelect += -m_MaxDispItem / 2;

				//無限じゃない場合範囲制限
				if(m_NotInfinite && nowSelect < 0)
				{
					// Finite mode never starts the window before the first item.
					nowSelect = 0;
				}

				//開始インデックス
				int[] startIndexs = new int[m_MaxDispItem];
				// The window is m_MaxDispItem consecutive positions.
				for(int i=0;i<m_MaxDispItem;i++)
				{
					startIndexs[i] = nowSelect;

					nowSelect ++;
				}

				if(m_NotInfinite)
				{
					// Finite mode slides the window back if it runs past the last item. Example:
					// Count 6 and window 3 to 7 give offsetMax 7 - 5 = 2, so the window becomes 1
					// to 5.
					int offsetMax = startIndexs[startIndexs.Length - 1] - (m_ItemList.Count - 1);
					if(0 < offsetMax)
					{
						for(int a=0;a<startIndexs.Length;a++)
						{
							startIndexs[a] -= offsetMax;
						}
					}
				}


				//フィールドから外れたアイテムを待機状態にする
				List<InfiniteScrollItem> tmp = new List<InfiniteScrollItem>();
				// Views whose position left the window are hidden. They are collected first and
				// moved afterwards, because removing during the forward loop would skip entries.
				for(int i=0;i<m_ActiveInstList.Count;i++)
				{
					if(	m_ActiveInstList[i].PosIdx < startIndexs[0] || m_ActiveInstList[i].PosIdx >= startIndexs[0] + m_MaxDispItem ||
						(m_NotInfinite && m_ActiveInstList[i].PosIdx < 0))
					{
						tmp.Add(m_ActiveInstList[i]);
						m_ActiveInstList[i].GameObject.SetActive(false);
					}
				}
				for(int i=0;i<tmp.Count;i++)
				{
					m_ActiveInstList.Remove(tmp[i]);
					m_EmptyInstList.Add(tmp[i]);
				}

				//フィールドのアイテムで必要なものを使用状態にする
				for(int i=0;i<m_MaxDispItem;i++)
				{
					//中央添字から順に開始インデックスを格納
					int tmpChildIdx = i + m_MaxDispItem / 2;
					// Visits the slots from the middle outward with wrap-around. Example: 5 slots
					// are visited in the order 2, 3, 4, 0, 1, so central items get views first
					// when the pool is short.
					if(tmpChildIdx >= m_MaxDispItem)
					{
						tmpChildIdx -= m_MaxDispItem;
					}

					//現在使用表示アイテムのに既に存在するアイテムの場合無視
					bool isCreated = false;
					// Positions that already have an active view are left as they are.
					for(int j=0;j<m_ActiveInstList.Count;j++)
					{
						if(m_ActiveInstList[j].PosIdx == startIndexs[tmpChildIdx])
						{
							isCreated = true;
							break;
						}
					}
					if(isCreated == true) {	continue;	}
					if(m_NotInfinite && startIndexs[tmpChildIdx] < 0) {	continue;	}

					//待機させているアイテムで条件にあっているものを現アイテムに設置
					InfiniteScrollItem tmpCountentChild = null;

					//使用可能なオブジェクトがなければ再度コールする
					if(m_EmptyInstList.Count <= 0)
					{
						// With no idle view, it asks for another pass next frame, after Update may
						// have added one.
						m_IsDirty = true;
						break;
					}

					//ループ補正
					int tmpDataIdx = startIndexs[tmpChildIdx] % m_ItemList.Count;
					while(tmpDataIdx < 0)
					{
						tmpDataIdx += m_ItemList.Count;
					}

					//既存の同一データを参照しているアイテムインスタンスを取得
					for(int j=0;j<m_EmptyInstList.Count;j++)
					{
						if(m_EmptyInstList[j].DataIdx == tmpDataIdx)
						{
							tmpCountentChild = m_EmptyInstList[j];
							m_EmptyInstList.RemoveAt(j);
							break;
						}
					}

					//とってこれなかった場合
					if(tmpCountentChild == null)
					{
						// Otherwise the first idle view is reused.
						tmpCountentChild = m_EmptyInstList[0];
						m_EmptyInstList.RemoveAt(0);
					}


					//現在表示アイテムへ格納
					m_ActiveInstList.Add(tmpCountentChild);

					//アイテムのデータが異なっていた場合再度初期化
					if(tmpCountentChild.DataIdx != tmpDataIdx)
					{
						// Apply runs only when the view holds other data; Refresh's -1 forces it.
						tmpCountentChild.Apply(m_ItemList[tmpDataIdx]);
					}


					//必要なものを更新し、有効化
					tmpCountentChild.GameObject.SetActive(true);
					tmpCountentChild.DataIdx = tmpDataIdx;
					tmpCountentChild.PosIdx = startIndexs[tmpChildIdx];
					if(m_Direction == eScrollDirection.Horizontal)
					{
						// x is the slot's centre from the content's left edge and y is half a row
						// down. Example: position -2 with width 200 gives x = -300, which is left
						// of the content, and unrestricted movement lets that area scroll into
						// view.
						tmpCountentChild.RectTransform.anchoredPosition = new Vector3(startIndexs[tmpChildIdx] * m_ItemWidth + m_ItemWidth * 0.5f, - m_ItemHeight * 0.5f);
					}
					else
					{
						tmpCountentChild.RectTransform.anchoredPosition = new Vector3(m_ItemWidth * 0.5f, - startIndexs[tmpChildIdx] * m_ItemHeight - m_ItemHeight * 0.5f);
					}
				}
			}
		}
		#endregion // アイテムの追加・削除

		#region アイテムの追加・削除
		/// <summary>
		/// アイテムを追加.
		/// </summary>
		public void AddItem(InfiniteScrollItemData data)
		{
			// Each call resizes the content to fit all items.
			m_ItemList.Add(data);

			if(m_Direction == eScrollDirection.Vertical)
			{
				// The content height is count times item height, with bottom anchors, and vertical
				// scrolling is on only when the content is at least as tall as the viewport.
				m_ScrollMax = m_ItemHeight * m_ItemList.Count;
				m_ScrollRect.content.anchorMin = new Vector2(m_ScrollRect.content.anchorMin.x,0f);
				m_ScrollRect.content.anchorMax = new Vector2(m_ScrollRect.content.anchorMax.x,0f);
				m_ScrollRect.content.sizeDelta = new Vector2(m_ScrollRect.content.sizeDelta.x,m_ScrollMax);

				if(m_ScrollRect.content.sizeDelta.y >= m_ScrollRect.viewport.sizeDelta.y)
				{
					m_ScrollRect.vertical = true;
				}
				else
				{
					m_ScrollRect.vertical = false;
				}
			}
			else
			{
				// The content width is count times item width, with left anchors.
				m_ScrollMax = m_ItemWidth * m_ItemList.Count;
				m_ScrollRect.content.anchorMin = new Vector2(0f,m_ScrollRect.content.anchorMin.y);
				m_ScrollRect.content.anchorMax = new Vector2(0f,m_ScrollRect.content.anchorMax.y);
				m_ScrollRect.content.sizeDelta = new Vector2(m_ScrollMax,m_ScrollRect.content.sizeDelta.y);

				if(m_ScrollRect.content.sizeDelta.x >= m_ScrollRect.viewport.sizeDelta.x)
				{
					m_ScrollRect.horizontal = true;
				}
				else
				{
					m_ScrollRect.horizontal = false;
				}
			}

			//一個目はスクロールしないように
			if(m_ItemList.Count <= 1)
			{
				// For either direction, the horizontal flag then depends only on there being more
				// than one item.
				m_ScrollRect.horizontal = false;
			}
			else
			{
				m_ScrollRect.horizontal = true;
			}

			//参照用
			if(m_Signal != null)
			{
				// Wraps the current position the same way as GetNowSelectDataIdx for the page
				// indicator.
				int nowSelect = m_NowSelect % m_ItemList.Count;
				while(nowSelect < 0) {	nowSelect += m_ItemList.Count;	}

				// The page count is set before the page so the indicator has the right number of
				// dots to mark.
				m_Signal.SetPageMax(m_ItemList.Count);
				m_Signal.SetPage(nowSelect);
			}
			
			//データ変更フラグ
			m_IsDirty = true;
		}

		/// <summary>
		/// 特定のアイテムをアクティブであれある程度覆いて変更
		/// </summary>
		public void ChangeItemData(int idx,InfiniteScrollItemData data)
		{
			// Refresh returns every active view to the pool with cleared indices, so the next
			// layout pass re-applies data. Refresh itself does not set m_IsDirty.
			m_ItemList[idx] = data;
			Refresh();
		}

		/// <summary>
		/// アイテムの削除.
		/// </summary>
		public void Remove(InfiniteScrollItemData data)
		{
			// List.Remove takes out the first matching entry; the content size is not recalculated
			// here.
			m_ItemList.Remove(data);
			Refresh();
		}

		/// <summary>
		/// アイテムを全て削除.
		/// </summary>
		public void RemoveAll()
		{
			// The content size is not recalculated here either.
			m_ItemList.Clear();
			Refresh();
		}

		/// <summary>
		/// 再更新.
		/// </summary>
		public void Refresh()
		{
			//表示変数
			while(m_ActiveInstList.Count > 0)
			{
				// Each view is hidden and its PosIdx and DataIdx are set to -1, so when reused it
				// matches no position or data and gets Apply.
				m_ActiveInstList[0].GameObject.SetActive(false);
				m_EmptyInstList.Add(m_ActiveInstList[0]);
				m_ActiveInstList[0].PosIdx = -1;
				m_ActiveInstList[0].DataIdx = -1;
				m_ActiveInstList.RemoveAt(0);
			}
		}

		/// <summary>
		/// 現在使用しているアイテムを強制更新.
		/// </summary>
		public void ForceApply()
		{
			for(int i = 0; i < m_ActiveInstList.Count; i++)
			{
				// Re-applies data through each active view's stored DataIdx, which must still be a
				// valid index into m_ItemList.
				m_ActiveInstList[i].Apply(m_ItemList[m_ActiveInstList[i].DataIdx]);
			}
		}

		/// <summary>
		/// データが無くなるなど後処理.
		/// </summary>
		public virtual void Destroy()
		{
			// Refresh first returns active views to the pool, so every view's Destroy hook is then
			// called.
			Refresh();
			for(int i=0;i<m_EmptyInstList.Count;i++)
			{
				m_EmptyInstList[i].Destroy();
			}
		}
		#endregion // アイテムの追加・削除

		#region 現在のアイテム操作
		/// <summary>
		/// 現在のアイテムを変更
		/// </summary>
		public void SetSelectIdx(int idx,bool move)
		{
			// move true eases to the item through AdjustPosition; false jumps there at once.
			SetNowSelect(idx);
			m_IsDirty = true;
			StopEase();
			AdjustPosition(!move);
		}

		/// <summary>
		/// 今のアイテム設定
		/// </summary>
		private void SetNowSelect(int idx)
		{
			// Nothing happens and no event is raised when the slot is unchanged.
			if(m_NowSelect != idx)
			{
				m_IsDirty = true;

				//条件充当
				m_NowSelect = idx;
				if(m_NotInfinite)
				{
					// Finite mode stores the clamped index, so m_NowSelect stays within the list.
					m_NowSelect = GetNowSelectDataIdx();
				}

				//イベント
				OnChangedCurrent.Call();

				if(m_Signal != null)
				{
					// The page indicator always receives the wrapped or clamped data index.
					m_Signal.SetPage(GetNowSelectDataIdx());
				}
			}
		}
		#endregion // 現在のアイテム操作
		
		#region コールバック
		/// <summary>
		/// 左右ボタンコールバック.
		/// </summary>
		public void OnClickSignalCallBack(int idx)
		{
			//実選択インデックス
			int tmpSelectIdx = m_NowSelect / m_ItemList.Count * m_ItemList.Count + idx;

			//現在位置が上限以上もしくは下限以下の場合補正
			if(m_NowSelect - tmpSelectIdx > m_ItemList.Count / 2) {	tmpSelectIdx += m_ItemList.Count;	}
			else if(m_NowSelect - tmpSelectIdx < -m_ItemList.Count / 2) {	tmpSelectIdx -= m_ItemList.Count;	}

			// tmpSelectIdx puts the page index on the same lap as m_NowSelect, then moves one lap
			// when more than half a list away. Example: Count 5, m_NowSelect 14, page 0 give 10,
			// and 14 - 10 = 4 > 2 makes it 15. With m_NowSelect -3 and page 4 it gives 4, and -7 <
			// -2 makes it -1.
			SetSelectIdx(tmpSelectIdx,true);
		}


		/// <summary>
		/// 右ボタンコールバック.
		/// </summary>
		public void OnClickRightButtonCallBack()
		{
			// Wraps first, then eases one item forward. If the new goal lies behind the current
			// position, it moves one lap forward in normalized units so the ease keeps going
			// right.
			RefreshOverScroll();
			SetSelectIdx(m_NowSelect + 1,true);
			if(m_EaseGoal < m_ScrollRect.horizontalNormalizedPosition)
			{
				m_EaseGoal += m_ItemWidth * m_ItemList.Count / (m_ScrollRect.content.rect.width - m_ScrollRect.viewport.rect.width);
			}
		}

		/// <summary>
		/// 左ボタンコールバック.
		/// </summary>
		public void OnClickLeftButtonCallBack()
		{
			// Mirror of the right button: it steps back one item and moves the goal one lap back
			// if it lies ahead.
			RefreshOverScroll();
			SetSelectIdx(m_NowSelect - 1,true);
			if(m_EaseGoal > m_ScrollRect.horizontalNormalizedPosition)
			{
				m_EaseGoal -= m_ItemWidth * m_ItemList.Count / (m_ScrollRect.content.rect.width - m_ScrollRect.viewport.rect.width);
			}
		}

		/// <summary>
		/// ドラッグ開始.
		/// </summary>
		public void OnBeginDrag(PointerEventData eventData)
		{
		}

		/// <summary>
		/// ドラッグ中.
		/// </summary>
		public void OnDrag(PointerEventData eventData)
		{
			// Converts the press point and current pointer into this rect's local space using the
			// UI camera. Beyond 32 units, since 32 squared is 1024, it calls
			// ForceEnableHoldAllButton.
			if(m_ScrollRect.horizontal == true)
			{
				RectTransform tmpOwnRect = GetComponent<RectTransform>();
				Vector2 current;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(tmpOwnRect,eventData.position,GameSystem.Inst.UICamera,out current);

				Vector2 start;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(tmpOwnRect,eventData.pressPosition,GameSystem.Inst.UICamera,out start);
				float disSQR = (current - start).sqrMagnitude;
				if(disSQR > 1024f)
				{
					ForceEnableHoldAllButton();
				}
			}
		}

		/// <summary>
		/// 子のボタンのホールドを強制有効化.
		/// </summary>
		private void ForceEnableHoldAllButton()
		{
			// GetComponentsInChildren without includeInactive skips inactive objects, so hidden
			// pooled views are not touched.
			CustomButton[] tmpButtons = GetComponentsInChildren<CustomButton>();
			for(int i=0;i<tmpButtons.Length;i++)
			{
				tmpButtons[i].ForceEnableHold(false);
			}
		}

		/// <summary>
		/// ドラッグ終了.
		/// </summary>
		public void OnEndDrag(PointerEventData eventData)
		{
			// Buttons are force-released only when no flick is reserved; a reserved flick is
			// handled by the adjust branch of Update.
			if(m_IsReserveFlick == false)
			{
				CustomButton[] tmpButtons = GetComponentsInChildren<CustomButton>();
				for(int i=0;i<tmpButtons.Length;i++)
				{
					tmpButtons[i].ForceRelease();
				}
			}
		}

		/// <summary>
		/// ドラッグを強制開放.
		/// </summary>
		public virtual void ForceReleaseDrag()
		{
			// Ends the ScrollRectEx drag and drops any reserved flick.
			m_ScrollRect.ReleaseDrag();
			m_IsReserveFlick = false;

			//イベントシステムを再起動して入力状態を解除
			EventSystem tmpEventSystem = EventSystem.current;
			// Turning the current EventSystem off and on again is the step the original comment
			// marks as clearing input state.
			tmpEventSystem.enabled = false;
			tmpEventSystem.enabled = true;
		}
		#endregion // コールバック
	}

	
	/// <summary>
	/// 無限スクロールコンポーネント拡張.
	/// </summary>
	public class InfiniteScrollEx : InfiniteScroll
	{
		/// <summary>
		/// 表示状態制御タイプ
		/// </summary>
		public enum eActiveControlType
		{
			/// <summary>
			/// None stops the per-frame control entirely.
			/// </summary>
			None = 0,
			AlwaysDeactive,	// 常時表示OFF
			AlwaysActive,	// 常時表示ON
			AutoActive,	// 自動表示
		}


		#region インスペクタ項目
		/// <summary>
		/// 右ボタンオブジェクト.
		/// </summary>
		[SerializeField]
		protected GameObject m_RightButtonObj = null;

		/// <summary>
		/// 左ボタンオブジェクト.
		/// </summary>
		[SerializeField]
		protected GameObject m_LeftButtonObj = null;
		#endregion

		#region 制御変数
		/// <summary>
		/// スクロールの表示状態制御
		/// </summary>
		protected eActiveControlType m_ScrollActiveControlType = eActiveControlType.AutoActive;

		/// <summary>
		/// ボタンの表示状態制御
		/// </summary>
		protected eActiveControlType m_ButtonActiveControlType = eActiveControlType.AutoActive;
		#endregion

		#region アイテムの追加・削除
		/// <summary>
		/// 毎フレーム.
		/// </summary>
		protected override void Update()
		{
			// Runs the base scrolling first, then overrides the horizontal flag and button
			// visibility every frame.
			InfiniteScrollUpdate();

			UpdateScrollActive();
			UpdateScrollButtonActive();
		}

		/// <summary>
		/// 毎フレーム.
		/// </summary>
		protected void InfiniteScrollUpdate()
		{
			// Lets derived classes that override Update still run the base scroll logic.
			base.Update();
		}
		#endregion // アイテムの追加・削除

		#region スクロールコンポーネント状態制御
		/// <summary>
		/// スクロールの表示状態を更新
		/// </summary>
		public void UpdateScrollActive()
		{
			if(m_ScrollActiveControlType == eActiveControlType.None)
			{
				return;
			}

			bool isScrollActive = true;
			switch(m_ScrollActiveControlType)
			{
				case eActiveControlType.AlwaysDeactive:	isScrollActive = false;	break;
				case eActiveControlType.AlwaysActive:	isScrollActive = true;	break;
				// AutoActive allows scrolling only with two or more items.
				case eActiveControlType.AutoActive:		isScrollActive = 1 < m_ItemList.Count;	break;
			}
			// Only the horizontal flag is set, and it replaces whatever AddItem chose.
			m_ScrollRect.horizontal = isScrollActive;
		}
		/// <summary>
		/// スクロールボタンの表示状態を更新
		/// </summary>
		public void UpdateScrollButtonActive()
		{
			// This is skipped when the scroll control type is None.
			if(m_ScrollActiveControlType == eActiveControlType.None)
			{
				return;
			}

			bool isButtonActive = true;
			switch(m_ButtonActiveControlType)
			{
				case eActiveControlType.AlwaysDeactive:	isButtonActive = false;	break;
				case eActiveControlType.AlwaysActive:	isButtonActive = true;	break;
				case eActiveControlType.AutoActive:		isButtonActive = 1 < m_ItemList.Count;	break;
			}
			// Both button objects must be assigned.
			m_LeftButtonObj.SetActive(isButtonActive);
			m_RightButtonObj.SetActive(isButtonActive);
		}
		#endregion //スクロールコンポーネント状態制御

		#region コールバック
		/// <summary>
		/// 左右ボタンコールバック.
		/// </summary>
		public virtual void OnLeftButton()
		{
			// Steps back one position with easing, without the lap correction of
			// OnClickLeftButtonCallBack.
			OnClickScrollButton(m_NowSelect - 1);
		}

		/// <summary>
		/// 右ボタンコールバック.
		/// </summary>
		public virtual void OnRightButton()
		{
			OnClickScrollButton(m_NowSelect + 1);
		}

		/// <summary>
		/// ボタンクリック
		/// </summary>
		protected virtual void OnClickScrollButton(int addIdx)
		{
			// Virtual so derived classes can change what a button step does.
			SetSelectIdx(addIdx,true);
		}
		#endregion // コールバック
	}
}
