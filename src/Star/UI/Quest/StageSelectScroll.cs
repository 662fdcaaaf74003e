/*
 * Lays out stage panels as a vertical list inside a ScrollRect that settles on one selected stage,
 * reusing at most five panel instances however many entries there are. AddItem stores each entry's
 * data, creates instances until five exist and marks the layout dirty. Each Update then resizes
 * the content if dirty. When not dragging it eases the scroll toward the selected stage; while
 * dragging it derives the selection from the content position instead. Finally it calls
 * UpdateItemPosition to bind the pooled panels to the entries around the selection. Setup must run
 * before AddItem because it creates the lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Star.UI.Global;
using Star.UI.BackGround;

using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Star.UI.Quest
{
    /// <summary>
    /// クエストのステージ用ページスクロール処理
    /// </summary>
	public class StageSelectScroll : MonoBehaviour, IDragHandler, IEndDragHandler
	{
        [SerializeField] ScrollRect m_ScrollRect;
        [SerializeField] StageSelectPanel m_StageSelectPanelPrefab;
        /// <summary>
        /// Gap between panels; one step of the list is m_PanelHeight + m_Space.
        /// </summary>
        [SerializeField] float m_Space;

        private const float SELECT_PANEL_SCALE = 1f;    //!< 選択時のスケール
        private const float NONSELECT_PANEL_SCALE = 0.5f;   //!< 非選択時のスケール
        /// <summary>
        /// Also the size of the instance pool, because AddItem stops instantiating once this many
        /// exist.
        /// </summary>
        private const int MAX_SHOW_PANEL = 5;   //!< 同時に表示できるパネルの最大数
        private int m_ItemNum = 0;   //!< 表示するアイテム数
        private List<StageSelectPanel.StageData> m_DataList;    //!< ページごとの表示データリスト
        private List<StageSelectPanel> m_InstList;  //!< アイテム用Instanceriしたクラスのリスト
        private List<StageSelectPanel> m_EmptyInstList; //!< アイテム用Instanceriしたクラスのリスト

        /// <summary>
        /// Set by AddItem, so the next Update recomputes the content height and jumps straight to
        /// the selected stage.
        /// </summary>
        bool m_IsDirty = false;

        private int m_SelectStage = 0;    //!< 選択中のページ番号

        public event Action<int> OnDecideStage;

        private RectTransform m_ViewPort;
        private RectTransform m_Content;

        /// <summary>
        /// Taken from the first instantiated panel's rect; every step calculation uses this one
        /// height for all panels.
        /// </summary>
        private float m_PanelHeight = 0f;

        /// <summary>
        /// True between OnDrag and OnEndDrag; while set, the drag drives the selection instead of
        /// the selection driving the scroll.
        /// </summary>
        bool m_Drag = false;

        float m_ScrollRate = 0.1f;


        public void Setup()
        {
            m_DataList = new List<StageSelectPanel.StageData>();
            m_InstList = new List<StageSelectPanel>();
            m_EmptyInstList = new List<StageSelectPanel>();

            m_ScrollRect.GetComponent<ScrollRect>();
            m_ViewPort = m_ScrollRect.viewport;
            m_Content = m_ScrollRect.content;
        }

        void Update()
        {
            if (m_IsDirty)
            {
                // Height is the viewport plus two extra steps beyond the entries, e.g. viewport
                // 600, three entries, panel 100 and space 20 give 600 + 5 × 120 = 1200.
                m_Content.sizeDelta = new Vector2(m_Content.sizeDelta.x, m_ViewPort.rect.height + (m_DataList.Count + 2) * (m_PanelHeight + m_Space));
                float y = m_SelectStage * (m_PanelHeight + m_Space);
                // Converts the selected panel's offset into a normalized position where 1 is the
                // top; with the numbers above and stage 1, 1 − 120 / (1200 − 600) = 0.8.
                float ratio = 1f - y / (m_Content.rect.height - m_ViewPort.rect.height);
                m_ScrollRect.verticalNormalizedPosition = ratio;
                m_IsDirty = false;
            }

            if (!m_Drag)
            {
                float y = m_SelectStage * (m_PanelHeight + m_Space);
                float ratio = 1f - y / (m_Content.rect.height - m_ViewPort.rect.height);

                float speed = 1f;
                // Each iteration closes m_ScrollRate of the remaining gap. The count grows with
                // frame time, so easing roughly tracks elapsed time: at 60 fps the bound is 1 + 1
                // = 2 iterations, at 30 fps it is 3.
                for (int i = 0; i < 1f + (Time.deltaTime * 60f); i++)
                {
                    m_ScrollRect.verticalNormalizedPosition += ((ratio - m_ScrollRect.verticalNormalizedPosition) * (m_ScrollRate * speed));
                }
            }
            else
            {
                // Rounds the content offset to the nearest step: with step 120 and content y 170,
                // (170 + 60) / 120 = 1.9, which truncates to stage 1.
                m_SelectStage = (int)((m_Content.localPosition.y + (m_PanelHeight + m_Space) * 0.5f) / (m_PanelHeight + m_Space));
                if (m_SelectStage < 0)
                    m_SelectStage = 0;
                // With no entries Count − 1 is −1, so the selection ends at −1.
                if (m_SelectStage > m_DataList.Count - 1)
                    m_SelectStage = m_DataList.Count - 1;
            }

            UpdateItemPosition();
        }

        private void UpdateItemPosition()
        {
            if (m_DataList.Count <= 0)
                return;

            // Every instance goes back to the free list each frame and is handed out again, so the
            // binding of panels to entries is rebuilt from scratch.
            m_EmptyInstList.Clear();

            for (int i = 0; i < m_InstList.Count; ++i)
            {
                m_EmptyInstList.Add(m_InstList[i]);
            }

            for (int i = 0; i < MAX_SHOW_PANEL; ++i)
            {
                // Covers the selection and two entries on each side. Indices below 0 are skipped,
                // and the loop stops at the end of the data or when no free instance is left.
                int index = m_SelectStage - 2 + i;

                if (index < 0)
                    continue;
                if (m_DataList.Count <= index)
                    break;
                if (m_EmptyInstList.Count <= 0)
                    break;

                var instant = m_EmptyInstList[0];
                m_EmptyInstList.Remove(instant);

                instant.GameObject.SetActive(true);

                instant.SetStageData(index, m_DataList[index]);
                RectTransform rect = instant.RectTransform;

                // Places the panel at the content's horizontal centre, one step lower per index,
                // starting half a viewport down so index 0 gets full scale when the content offset
                // is 0.
                rect.localPosition = new Vector3(m_Content.rect.width * 0.5f, -m_ViewPort.rect.height * 0.5f - (m_PanelHeight + m_Space) * index, 0);

                float rate = 1f;
                float scale = 1f;

                // Distance from the centred position as a fraction of the viewport height; rate
                // maps 0 to 1.0 and a full viewport height to 0.5, e.g. half a viewport away gives
                // 0.75.
                scale = Mathf.Abs((rect.localPosition.y + m_Content.localPosition.y + (m_ViewPort.rect.height * 0.5f))/ m_ViewPort.rect.height);
                rate = 0.5f + 0.5f * (1f - scale);

                // Shifts a shrunken panel right by half its lost width, e.g. width 400 at rate
                // 0.75 moves it 50 units.
                rect.localPosition = new Vector3(rect.localPosition.x + (rect.rect.width * 0.5f * (1 - rate)), rect.localPosition.y, 0);

                rect.localScale = Vector3.one * rate;
            }

            // Instances left over after binding are hidden, not destroyed.
            for (int i = 0; i < m_EmptyInstList.Count; ++i)
            {
                m_EmptyInstList[i].GameObject.SetActive(false);
            }
        }

        public int AddItem(StageSelectPanel.StageData data)
        {
            // The returned index is the entry's position in m_DataList, taken before the add.
            var index = m_ItemNum;
            m_DataList.Add(data);

            if (m_InstList.Count < MAX_SHOW_PANEL)
            {
                StageSelectPanel instant = GameObject.Instantiate(m_StageSelectPanelPrefab, m_Content);
                RectTransform rect = instant.RectTransform;
                rect.localScale = Vector3.one;

                instant.OnClickButton += OnTapButton;
                instant.OnClickPanel += OnTapPanel;

                m_InstList.Add(instant);

                if (m_ItemNum == 0)
                    m_PanelHeight = instant.RectTransform.rect.height;
            }

            m_ItemNum++;

            m_IsDirty = true;

            return index;
        }

        public void OnTapButton(int idx)
        {
            // A tap on a panel that is not selected only selects it; OnDecideStage fires only when
            // the tapped index is already the selection.
            if (m_SelectStage != idx)
            {
                OnTapPanel(idx);
                return;
            }

            if (OnDecideStage != null)
                OnDecideStage(m_DataList[idx].m_StageID);
        }

        public void OnTapPanel(int idx)
        {
            // No scroll position is set here; while not dragging, Update eases toward the new
            // selection.
            m_SelectStage = idx;
        }

        public void OnDrag(PointerEventData eventData)
        {
            m_Drag = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            m_Drag = false;
        }
    }
}
