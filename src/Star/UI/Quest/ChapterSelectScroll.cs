/*
 * A horizontal chapter picker that keeps at most five ChapterPanel instances and reassigns them
 * over a growing data list. Setup must run before AddItem or Update. AddItem appends data and
 * creates instances until five exist. Each frame Update resizes the content, then either eases the
 * scroll toward the current index or, while dragging, derives the index from the content position.
 * It then moves pooled panels onto the indices near the view and shows the arrow buttons only
 * where a neighbour exists. Clicking the current panel raises OnClickChapterButton, while clicking
 * another panel selects it.
 */
using AssetBundles;
using JsonParser;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Star.UI.Quest
{
	/// <summary>
	/// 章選択スクロール.
	/// </summary>
	public class ChapterSelectScroll : MonoBehaviour, IDragHandler, IEndDragHandler
	{
		/// <summary>
		/// スクロールビュー側.
		/// </summary>
		[SerializeField]
		private UnityEngine.UI.ScrollRect m_ScrollRect;
		/// <summary>
		/// 章選択パネルプレハブ.
		/// </summary>
		[SerializeField]
		private ChapterPanel m_ChapterPanelPrefab;

		/// <summary>
		/// 左ボタン.
		/// </summary>
		[SerializeField]
		private CustomButton m_LButton;
		/// <summary>
		/// 右ボタン.
		/// </summary>
		[SerializeField]
		private CustomButton m_RButton;

		/// <summary>
		/// Pool size; UpdateItemPosition fills panels for the two indices either side of the one at
		/// the content's left edge.
		/// </summary>
		private int MAX_SHOW_PANEL = 5;
		/// <summary>
		/// Used only for spacing: three panel widths and four equal gaps fill the viewport.
		/// </summary>
		private int PANEL_MAX_PER_PAGE = 3;

		/// <summary>
		/// With a 900 wide viewport and 200 wide panels, (900 - 600) / 4 gives 75.
		/// </summary>
		private float m_Space;

		private List<ChapterPanel.ChapterData> m_DataList;
		private List<ChapterPanel> m_InstList;
		private List<ChapterPanel> m_EmptyInstList;
		/// <summary>
		/// Once set by AddItem, Update recomputes the content width on every frame.
		/// </summary>
		private bool m_IsDirty;

		private float m_PanelWidth;
		private bool m_Drag;
		private int m_CurrentIdx;
		/// <summary>
		/// Fraction of the remaining distance covered per easing step.
		/// </summary>
		private float m_ScrollRate = 0.1f;

		/// <summary>
		/// ビューポートの取得.
		/// </summary>
		private RectTransform m_ViewPort;
		/// <summary>
		/// コンテントの取得.
		/// </summary>
		private RectTransform m_Content;


		public event System.Action<int> OnClickChapterButton;

		public void Setup()
		{
			m_DataList = new List<ChapterPanel.ChapterData>();
			m_InstList = new List<ChapterPanel>();
			m_EmptyInstList = new List<ChapterPanel>();

			m_ViewPort = m_ScrollRect.viewport;
			m_Content = m_ScrollRect.content;
			// 初期位置は最初の章に.
			SetSelectChapterIdx(0);
		}

		public ChapterPanel GetChapterPanel(int chapterIdx)
		{
			for (int i = 0; i < m_InstList.Count; i++)
			{
				if (m_InstList[i].GetIdx() == chapterIdx)
				{
					return m_InstList[i];
				}
			}
			return null;
		}

		public int GetExistChapterPanelNum()
		{
			if( m_InstList == null )
			{
				return 0;
			}
			return m_InstList.Count;
		}


		private void UpdateContentWidth()
		{
			// The extra viewport width lets the last panel scroll to the same place as the first.
			// With 4 chapters, width 200 and space 75: 4 * 275 + 900 = 2000, a scroll range of
			// 1100, so index 3 at 825 is normalized 0.75.
			m_Content.sizeDelta = new Vector2(m_DataList.Count * (m_PanelWidth + m_Space) + m_ViewPort.rect.width, m_Content.sizeDelta.y);

			//横スクロールが存在しているかチェック
			if (m_DataList.Count <= 1)
			{
				m_ScrollRect.horizontal = false;
			}
			else
			{
				m_ScrollRect.horizontal = true;
			}
		}

		private void Update()
		{
			//変更したか
			if (m_IsDirty)
			{
				UpdateContentWidth();	
			}

			//　スクロールバー制御
			if (m_Drag == false)
			{
				// センタリング位置へ移動
				float scrollTargetPos = GetIdxPosition(m_CurrentIdx);
				float scrollNormalizedTargetPos = 0;
				if (m_Content.rect.width > m_ViewPort.rect.width)
				{
					scrollNormalizedTargetPos = scrollTargetPos / (m_Content.rect.width - m_ViewPort.rect.width);
				}
	
				// The step count grows with frame time: about 2 steps at 60 fps and 3 at 30 fps,
				// each covering 10% of the gap, so easing speed stays roughly even.
				for (int i = 0; i < (1 + Time.deltaTime * 60); i++)
				{
					m_ScrollRect.horizontalNormalizedPosition += (scrollNormalizedTargetPos - m_ScrollRect.horizontalNormalizedPosition) * m_ScrollRate;
				}
			}
			else
			{
				// スクロール位置に合わせてインデックスを書き換える
				SetCurrentIdx((int)((-m_Content.localPosition.x + (m_PanelWidth + m_Space) * 0.5f) / (m_PanelWidth + m_Space)), false);
			}

			UpdateItemPosition();

			// ボタン制御
			// 左ボタン.
			if (this.m_CurrentIdx <= 0)
			{
				if( this.m_LButton.gameObject.activeSelf )
				{
					this.m_LButton.gameObject.SetActive( false );
				}
			}
			else
			{
				if( ! this.m_LButton.gameObject.activeSelf )
				{
					this.m_LButton.gameObject.SetActive( true );
				}
			}

			// 右ボタン.
			if (this.m_CurrentIdx >= this.m_DataList.Count - 1)
			{
				if( this.m_RButton.gameObject.activeSelf )
				{
					this.m_RButton.gameObject.SetActive( false );
				}
			}
			else
			{
				if( ! this.m_RButton.gameObject.activeSelf )
				{
					this.m_RButton.gameObject.SetActive( true );
				}
			}
		}

		private void UpdateItemPosition()
		{
			if (m_DataList.Count <= 0)
			{
				return;
			}

			// Truncated index of the panel at the viewport's left edge; content x grows negative
			// as the view scrolls right.
			int prevIdx = (int)(-m_Content.localPosition.x / (m_PanelWidth + m_Space));

			// Every instance starts as free; any not assigned below are hidden at the end.
			m_EmptyInstList.Clear();

			//　使われていないインスタンスを保存
			for (int i = 0; i < m_InstList.Count; i++)
			{
				m_EmptyInstList.Add(m_InstList[i]);
			}

			// 表示されているアイコンを更新する
			for (int i = 0; i < MAX_SHOW_PANEL; i++)
			{
				int dataIdx = prevIdx - MAX_SHOW_PANEL / 2 + i;
				if (dataIdx < 0)
				{
					continue;
				}

				if( m_DataList.Count <= dataIdx )
				{
					break;
				}

				if( m_EmptyInstList.Count <= 0 )
				{
					break;
				}

				ChapterPanel panel = m_EmptyInstList[0];
				m_EmptyInstList.Remove(panel);

				panel.GameObject.SetActive(true);
				panel.SetData(dataIdx, m_DataList[dataIdx]);

				RectTransform rect = panel.RectTransform;
				// Each panel sits half a viewport right of its GetIdxPosition offset and halfway
				// down the content, so the selected index lands in the middle of the view.
				rect.localPosition = new Vector3(m_ViewPort.rect.width * 0.5f + (m_PanelWidth + m_Space) * dataIdx, -m_Content.rect.height * 0.5f, 0);
			}

			// 残りのインスタンスを非表示にする
			for (int i = 0; i < m_EmptyInstList.Count; i++)
			{
				m_EmptyInstList[i].GameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 章の追加.
		/// </summary>
		public void AddItem(ChapterPanel.ChapterData data)
		{
			// 表示できる上限までインスタンスを生成する
			if (m_InstList.Count < MAX_SHOW_PANEL)
			{
				// Instances are made only while fewer than five exist; later chapters only add
				// data.
				ChapterPanel addItem = GameObject.Instantiate(m_ChapterPanelPrefab, m_Content);
				addItem.Setup();
				var rect = addItem.RectTransform;
				rect.localScale = Vector3.one;
				addItem.OnClickPanel += OnClickChapterButtonCallBack;
				
				m_InstList.Add(addItem);

				// Width and spacing are measured once, from the first instance, when the first
				// chapter is added.
				if (m_DataList.Count == 0)
				{
					//　先頭の幅を取得しておく
					m_PanelWidth = addItem.GetComponent<RectTransform>().rect.width;
					//　表示位置を計算
					m_Space = (m_ViewPort.rect.width - m_PanelWidth * PANEL_MAX_PER_PAGE) / (PANEL_MAX_PER_PAGE + 1);
				}
			}

			m_DataList.Add(data);

			//　リストが変更された
			m_IsDirty = true;
		}

		public void SetSelectChapterIdx( int chapterIdx )
		{
			SetCurrentIdx( chapterIdx, true );
		}

		public void SetCurrentIdx(int currentIdx, bool immediate = false)
		{
			// Clamped into range: negatives become 0 and, with 4 chapters, 7 becomes 3.
			m_CurrentIdx = currentIdx;
			//　現在の位置を調整
			if (m_CurrentIdx <= 0)
			{
				m_CurrentIdx = 0;
			}
			else if (m_CurrentIdx >= m_DataList.Count)
			{
				m_CurrentIdx = m_DataList.Count - 1;
			}

			// The width is refreshed first because the normalized position below divides by the
			// scroll range.
			UpdateContentWidth();
	
			// わりと強引に、直接値を突っ込む.
			if( immediate )
			{
				float scrollTargetPos = GetIdxPosition(m_CurrentIdx);
				float scrollNormalizedTargetPos = scrollTargetPos / (m_Content.rect.width - m_ViewPort.rect.width);

				m_ScrollRect.horizontalNormalizedPosition = scrollNormalizedTargetPos;
			}
		}

		private float GetIdxPosition(int idx)
		{
			return idx * (m_PanelWidth + m_Space);
		}

		/// <summary>
		/// ドラッグ中.
		/// </summary>
		public void OnDrag( PointerEventData eventData )
		{
			// While true, Update stops easing and tracks the index from the content position
			// instead.
			m_Drag = true;
		}

		/// <summary>
		/// ドラッグ終了.
		/// </summary>
		public void OnEndDrag( PointerEventData eventData )
		{
			m_Drag = false;
		}

		/// <summary>
		/// 左ボタン押したとき.
		/// </summary>
		public void OnLeftButtonCallBack()
		{
			// Relies on SetCurrentIdx clamping at the ends.
			SetCurrentIdx(m_CurrentIdx - 1, false);
		}

		/// <summary>
		/// 右ボタン押したとき.
		/// </summary>
		public void OnRightButtonCallBack()
		{
			SetCurrentIdx(m_CurrentIdx + 1, false);
		}

		public void OnClickChapterButtonCallBack( int idx )
		{
			// 選択中の章を選んだら決定
			if (m_CurrentIdx == idx)
			{
				// 決定SE.
				SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE( eSoundSeListDB.SYS_DECISION_2, 1.0f, 0, -1, -1 );

				Action_Ext.Call( OnClickChapterButton, idx );
			}
			else
			{
				// 選択SE.
				SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE( eSoundSeListDB.SYS_DECISION_1, 1.0f, 0, -1, -1 );

				SetCurrentIdx(idx, false);
			}
		}
	}
}
