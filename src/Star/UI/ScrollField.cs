/*
 * Lays out a body rect and up to four panels (top, bottom, left, right) that fill the rest of this
 * RectTransform around it, forming a frame with a hole. The body can follow a target rect, padded
 * by a margin. As an ILayoutGroup it marks itself for rebuild on enable, on size change and on
 * child change. Both SetLayoutVertical and LateUpdate first fit the body to the target and then
 * rebuild the panels. A DrivenRectTransformTracker records the properties it sets, and
 * ExecuteInEditMode makes the layout run in the editor as well.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Star.UI
{
    /// <summary>
    /// Scrollfield rebuilder
    /// </summary>
    [ExecuteInEditMode]
    public class ScrollField :
        UIBehaviour,
        ILayoutGroup
    {
        /// <summary>
        /// Padding added on each side of the fit target; a 100 by 50 target yields a 110 by 54
        /// body.
        /// </summary>
        private const float MARGIN_X = 5.0f;
        private const float MARGIN_Y = 2.0f;
        private const float OFFSET_Y = 0.0f;

        /// <summary>
        /// Top, Bottom, Left and Right are optional and skipped when unset, while m_Body is used
        /// unconditionally by RebuildField.
        /// </summary>
        [SerializeField]
        private RectTransform m_Top;
        [SerializeField]
        private RectTransform m_Body;
        [SerializeField]
        private RectTransform m_Bottom;
        [SerializeField]
        private RectTransform m_Left;
        [SerializeField]
        private RectTransform m_Right;

        /// <summary>
        /// Read on every layout pass and every LateUpdate; while it is null, the body size is
        /// forced to zero each time.
        /// </summary>
        [SerializeField]
        [Tooltip("指定されている場合、それに合わせてスクロールを調整する")]
        private RectTransform m_FitTarget;

        /// <summary>
        /// Only used when both this and m_BottomFrame are set; otherwise Left and Right fall back
        /// to the body's height.
        /// </summary>
        [SerializeField]
        [Tooltip("上下部枠 指定されている場合、LeftとRightはこれに干渉しないように調整される")]
        private RectTransform m_TopFrame;
        [SerializeField]
        [Tooltip("上下部枠 指定されている場合、LeftとRightはこれに干渉しないように調整される")]
        private RectTransform m_BottomFrame;

        [System.NonSerialized]
        private RectTransform m_Rect;
        private RectTransform rectTransform
        {
            get
            {
                if (m_Rect == null)
                    m_Rect = GetComponent<RectTransform>();
                return m_Rect;
            }
        }

        /// <summary>
        /// Cleared in OnDisable and before each layout pass, so the driven properties are released
        /// when the component is disabled.
        /// </summary>
        private DrivenRectTransformTracker m_Tracker;

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        /// <summary>
        /// Clears first, then asks for a rebuild, so the layout is recalculated without this
        /// component driving anything.
        /// </summary>
        protected override void OnDisable()
        {
            m_Tracker.Clear();
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            SetDirty();
        }

        protected virtual void OnTransformChildrenChanged()
        {
            SetDirty();
        }

        /// <summary>
        /// Left empty because RebuildField sets horizontal and vertical values together in the
        /// vertical pass.
        /// </summary>
        public virtual void SetLayoutHorizontal()
        {
        }

        /// <summary>
        /// Clears the tracker before RebuildField re-adds every driven property.
        /// </summary>
        public virtual void SetLayoutVertical()
        {
            m_Tracker.Clear();

            FitTarget(m_FitTarget);
            RebuildField();
        }

        /// <summary>
        /// Inactive components skip the rebuild request.
        /// </summary>
        protected void SetDirty()
        {
            if (!IsActive())
                return;

            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        /// <summary>
        /// Runs every frame, so movement of the fit target is followed even when no layout change
        /// marks this dirty.
        /// </summary>
        void LateUpdate()
        {
            FitTarget(m_FitTarget);
            RebuildField();
        }

        /// <summary>
        /// Registers the driven properties, centres the body's anchors and pivot so that its
        /// localPosition is an offset from the container's centre, then sizes each panel to the gap
        /// between the body and the container edge.
        /// </summary>
        public void RebuildField()
        {
            // ドリブン、変更を無効化する
            if (m_Top)
            {
                m_Tracker.Add(this, m_Top, DrivenTransformProperties.Anchors);
                m_Tracker.Add(this, m_Top, DrivenTransformProperties.Pivot);
                m_Tracker.Add(this, m_Top, DrivenTransformProperties.AnchoredPosition);
                m_Tracker.Add(this, m_Top, DrivenTransformProperties.SizeDelta);
            }
            if (m_Bottom)
            {
                m_Tracker.Add(this, m_Bottom, DrivenTransformProperties.Anchors);
                m_Tracker.Add(this, m_Bottom, DrivenTransformProperties.Pivot);
                m_Tracker.Add(this, m_Bottom, DrivenTransformProperties.AnchoredPosition);
                m_Tracker.Add(this, m_Bottom, DrivenTransformProperties.SizeDelta);
            }
            if (m_Right)
            {
                m_Tracker.Add(this, m_Right, DrivenTransformProperties.Anchors);
                m_Tracker.Add(this, m_Right, DrivenTransformProperties.Pivot);
                m_Tracker.Add(this, m_Right, DrivenTransformProperties.AnchoredPosition);
                m_Tracker.Add(this, m_Right, DrivenTransformProperties.SizeDelta);
            }
            if (m_Left)
            {
                m_Tracker.Add(this, m_Left, DrivenTransformProperties.Anchors);
                m_Tracker.Add(this, m_Left, DrivenTransformProperties.Pivot);
                m_Tracker.Add(this, m_Left, DrivenTransformProperties.AnchoredPosition);
                m_Tracker.Add(this, m_Left, DrivenTransformProperties.SizeDelta);
            }
            m_Tracker.Add(this, m_Body, DrivenTransformProperties.Anchors);
            m_Tracker.Add(this, m_Body, DrivenTransformProperties.Pivot);
            m_Tracker.Add(this, m_Body, DrivenTransformProperties.AnchoredPosition);
            m_Tracker.Add(this, m_Body, DrivenTransformProperties.SizeDelta);

            // アンカー初期化
            m_Body.anchorMin = new Vector2(0.5f, 0.5f);
            m_Body.anchorMax = new Vector2(0.5f, 0.5f);
            m_Body.pivot = new Vector2(0.5f, 0.5f);

            if (m_Top)
            {
                m_Top.anchorMin = new Vector2(0, 1);
                m_Top.anchorMax = new Vector2(1, 1);
                m_Top.pivot = new Vector2(0.5f, 1);

                m_Top.anchoredPosition = new Vector2(0, 0);
                // Container height 600, body y 50 and body height 200 give 300 - 50 - 100 = 150,
                // the distance from the body's top edge to the container's top.
                m_Top.sizeDelta = new Vector2(0, rectTransform.rect.height * 0.5f - m_Body.localPosition.y - m_Body.rect.height * 0.5f);
            }
            if (m_Bottom)
            {
                m_Bottom.anchorMin = new Vector2(0, 0);
                m_Bottom.anchorMax = new Vector2(1, 0);
                m_Bottom.pivot = new Vector2(0.5f, 0);

                m_Bottom.anchoredPosition = new Vector2(0, 0);
                // With the same numbers, 300 + 50 - 100 = 250, the distance from the body's bottom
                // edge at -50 to the container bottom at -300.
                m_Bottom.sizeDelta = new Vector2(0, rectTransform.rect.height * 0.5f + m_Body.localPosition.y - m_Body.rect.height * 0.5f);
            }

            // 枠のサイズが指定されている場合は、上下部枠の間に配置する
            if (m_TopFrame != null && m_BottomFrame != null)
            {
                // The side panels stretch vertically. A negative sizeDelta.y shrinks them by both
                // frame heights, and the y offset centres them in the gap; a top frame of 80 and a
                // bottom frame of 40 shrink them by 120 and move them down 20.
                if (m_Left)
                {
                    m_Left.anchorMin = new Vector2(0, 0);
                    m_Left.anchorMax = new Vector2(0, 1);
                    m_Left.pivot = new Vector2(0, 0.5f);

                    m_Left.anchoredPosition = new Vector2(0, (m_BottomFrame.rect.height - m_TopFrame.rect.height) * 0.5f);
                    // Container width 800, body x -100 and body width 300 give 400 - 100 - 150 =
                    // 150, the gap left of the body's left edge at -250.
                    m_Left.sizeDelta = new Vector2(rectTransform.rect.width * 0.5f + m_Body.localPosition.x - m_Body.rect.width * 0.5f, -m_TopFrame.rect.height - m_BottomFrame.rect.height);
                }
                if (m_Right)
                {
                    m_Right.anchorMin = new Vector2(1, 0);
                    m_Right.anchorMax = new Vector2(1, 1);
                    m_Right.pivot = new Vector2(1, 0.5f);

                    m_Right.anchoredPosition = new Vector2(0, (m_BottomFrame.rect.height - m_TopFrame.rect.height) * 0.5f);
                    // With the same numbers, 400 + 100 - 150 = 350, the gap right of the body's
                    // right edge at 50.
                    m_Right.sizeDelta = new Vector2(rectTransform.rect.width * 0.5f - m_Body.localPosition.x - m_Body.rect.width * 0.5f, -m_TopFrame.rect.height - m_BottomFrame.rect.height);
                }
            }
            else
            {
                // Without both frames, the side panels are centre-anchored vertically, share the
                // body's y and match its height.
                if (m_Left)
                {
                    m_Left.anchorMin = new Vector2(0, 0.5f);
                    m_Left.anchorMax = new Vector2(0, 0.5f);
                    m_Left.pivot = new Vector2(0, 0.5f);

                    m_Left.anchoredPosition = new Vector2(0, m_Body.localPosition.y);
                    m_Left.sizeDelta = new Vector2(rectTransform.rect.width * 0.5f + m_Body.localPosition.x - m_Body.rect.width * 0.5f, m_Body.rect.height);
                }
                if (m_Right)
                {
                    m_Right.anchorMin = new Vector2(1, 0.5f);
                    m_Right.anchorMax = new Vector2(1, 0.5f);
                    m_Right.pivot = new Vector2(1, 0.5f);

                    m_Right.anchoredPosition = new Vector2(0, m_Body.localPosition.y);
                    m_Right.sizeDelta = new Vector2(rectTransform.rect.width * 0.5f - m_Body.localPosition.x - m_Body.rect.width * 0.5f, m_Body.rect.height);
                }
            }
        }

        /// <summary>
        /// When a fit target is set, the next FitTarget call overwrites this value.
        /// </summary>
        public void SetFieldPosition(Vector2 pos)
        {
            m_Body.localPosition = pos;
        }

        /// <summary>
        /// Because the body's anchorMin and anchorMax coincide, its sizeDelta equals its size.
        /// </summary>
        public void SetFieldSize(Vector2 sizeDelta)
        {
            m_Body.sizeDelta = sizeDelta;
        }

        /// <summary>
        /// Stores the target so later passes keep following it. The world offset from this rect's
        /// position to the target's centre is divided by the scale of the parent CanvasScaler's
        /// RectTransform to convert it into canvas units, so a CanvasScaler must exist above this
        /// object.
        /// </summary>
        public void FitTarget(RectTransform target)
        {
            m_FitTarget = target;
            if (m_FitTarget == null)
            {
                SetFieldSize(new Vector2(0, 0));
            }
            else
            {
                Vector2 targetPos = new Vector2();
                targetPos = (m_FitTarget.position - this.rectTransform.position);
                // Moves from the target's pivot to its centre. A pivot y of 1, a height of 100 and
                // a lossyScale of 0.5 subtract 100 * 0.5 * 0.5 = 25.
                targetPos.y -= target.rect.height * (target.pivot.y - 0.5f) * target.lossyScale.y;
                targetPos.y = targetPos.y / this.GetComponentInParent<CanvasScaler>().GetComponent<RectTransform>().localScale.y;

                targetPos.x -= target.rect.width * (target.pivot.x - 0.5f) * target.lossyScale.x;
                targetPos.x = targetPos.x / this.GetComponentInParent<CanvasScaler>().GetComponent<RectTransform>().localScale.x;
                
                SetFieldPosition(targetPos);
                SetFieldSize(new Vector2(target.rect.width + MARGIN_X * 2.0f, target.rect.height + MARGIN_Y * 2.0f));
            }
        }
    }
}
