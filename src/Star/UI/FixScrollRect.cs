/*
 * Keeps a separate vertical Scrollbar in step with the ScrollRect on the same object, and shows or
 * hides it depending on whether the content is taller than the viewport. Start wires two
 * listeners. Moving the scroll rect sets the bar value, and moving the bar sets the content
 * position. Both convert through the scrollable range, content height minus viewport height, with
 * bar value 1 at the top. Each LateUpdate toggles the bar, switches the viewport width between its
 * captured default and zero, and sizes the handle from the visible fraction. The drag handlers
 * cancel holds on child CustomButtons once a drag passes 32 units, and force-release them all when
 * the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Star.UI
{
    /// <summary>
    /// ScrollRectのコンテンツの長さによって
    /// ScrollBarを表示非表示する機能を持つ
    /// </summary>
    public class FixScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Lower bound for the handle size set in LateUpdate, as a fraction of the bar length;
        /// content ten times the viewport height would give 0.1, which is raised to 0.2.
        /// </summary>
        private const float VERTICAL_SCROLLBAR_MINSIZE = 0.2f;
        /// <summary>
        /// スクロールバーの横サイズ
        /// </summary>
        private const float SCROLLBAR_WIDTH = 24.0f;
        /// <summary>
        /// 縦のスクロールバー
        /// </summary>
        [SerializeField]
        private Scrollbar m_VerticalScrollBar;
        /// <summary>
        /// Cached in Start; LateUpdate compares its activeSelf each frame so SetActive and the
        /// viewport resize run only when the state flips.
        /// </summary>
        private GameObject m_VerticalScrollBarObj;
        /// <summary>
        /// スクロールできる長さ
        /// </summary>
        private float m_ScrollMaxVertical;

        /// <summary>
        /// ScrollRect
        /// </summary>
        private ScrollRect m_ScrollRect;
        /// <summary>
        /// Fetched lazily from this GameObject. OnDrag reads the backing field directly, so it
        /// relies on Start having gone through this property first.
        /// </summary>
        public ScrollRect ScrollRect
        {
            get
            {
                if (m_ScrollRect == null)
                {
                    m_ScrollRect = this.GetComponent<ScrollRect>();
                }

                return m_ScrollRect;
            }
        }

        /// <summary>
        /// ビューポートの初期サイズ
        /// </summary>
        private Vector2 m_DefaultSizeDelta;

        /// <summary>
        /// Requires m_VerticalScrollBar to be assigned. The listeners are added before the position
        /// is set, so the jump to the top already flows through OnScrollRectValueChanged.
        /// </summary>
        void Start()
        {
            m_VerticalScrollBarObj = m_VerticalScrollBar.gameObject;

            ScrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);
            m_VerticalScrollBar.onValueChanged.AddListener(OnVerticalScrollBarValueChanged);

            // In ScrollRect terms, a normalized position of 1 is the top of the content.
            SetVerticalNormalizedPosition(1.0f);

            RectTransform viewRT = this.ScrollRect.viewport.GetComponent<RectTransform>();
            // Captured after the first layout settles. LateUpdate restores this width when the bar
            // appears and zeroes it when the bar hides.
            m_DefaultSizeDelta = viewRT.sizeDelta;
        }

        /// <summary>
        /// ビューポート基準のポジション
        /// </summary>
        /// <param name="value">Value.</param>
        public void SetVerticalNormalizedPosition(float value)
        {
            // Sets the scroll position, then recomputes the bar value directly rather than waiting
            // for a callback.
            this.ScrollRect.verticalNormalizedPosition = value;
            this.m_ScrollMaxVertical = this.ScrollRect.content.rect.height - this.ScrollRect.viewport.rect.height;
            if (this.m_ScrollMaxVertical > 0.0f)
            {
                // Content 1000 high and viewport 400 give a range of 600; with content
                // localPosition.y at 150 the bar value is 1 - 150/600 = 0.75.
                this.m_VerticalScrollBar.value = 1.0f - this.ScrollRect.content.localPosition.y / this.m_ScrollMaxVertical;
            }
        }

        /// <summary>
        /// The range is recomputed every frame, so content that grows or shrinks at runtime shows
        /// or hides the bar on the next frame.
        /// </summary>
        void LateUpdate()
        {
            this.m_ScrollMaxVertical = this.ScrollRect.content.rect.height - this.ScrollRect.viewport.rect.height;
            if (this.m_ScrollMaxVertical > 0.0f)
            {
                if (this.m_VerticalScrollBarObj.activeSelf == false)
                {
                    this.m_VerticalScrollBarObj.SetActive(true);
                    if (this.m_ScrollMaxVertical > 0.0f)
                    {
                        this.m_VerticalScrollBar.value = 1.0f - this.ScrollRect.content.localPosition.y / this.m_ScrollMaxVertical;
                    }
                    RectTransform viewRT = this.ScrollRect.viewport.GetComponent<RectTransform>();
                    // Restores the captured viewport width now that the bar takes space again.
                    viewRT.sizeDelta = new Vector2(this.m_DefaultSizeDelta.x, this.m_DefaultSizeDelta.y);
                }
            }
            else
            {
                if (this.m_VerticalScrollBarObj.activeSelf == true)
                {
                    this.m_VerticalScrollBarObj.SetActive(false);
                    RectTransform viewRT = this.ScrollRect.viewport.GetComponent<RectTransform>();
                    // A sizeDelta x of 0 makes the viewport exactly as wide as its anchor span,
                    // reclaiming the room the hidden bar used.
                    viewRT.sizeDelta = new Vector2(0.0f, this.m_DefaultSizeDelta.y);
                }
            }
            // The handle size is the visible share of the content, reduced while the content is
            // pulled past either end.
            if (this.m_VerticalScrollBarObj.activeInHierarchy == true)
            {
                float viewportHeight = (float)this.ScrollRect.viewport.rect.height;
                if (this.ScrollRect.content.anchoredPosition.y < 0.0f)
                {
                    // Overscroll at the top: viewport 400, content 1000, anchoredPosition.y -50
                    // gives 350/1000 = 0.35 instead of 0.4.
                    viewportHeight += this.ScrollRect.content.anchoredPosition.y;
                }
                else if (this.ScrollRect.content.anchoredPosition.y > (this.ScrollRect.content.rect.height - this.ScrollRect.viewport.rect.height))
                {
                    // Overscroll at the bottom: with a range of 600 and anchoredPosition.y 650,
                    // the 50 excess is removed, giving 350/1000 = 0.35.
                    viewportHeight -= (this.ScrollRect.content.anchoredPosition.y - (this.ScrollRect.content.rect.height - this.ScrollRect.viewport.rect.height));
                }
                this.m_VerticalScrollBar.size = viewportHeight / (float)this.ScrollRect.content.rect.height;

                if (this.m_VerticalScrollBar.size < VERTICAL_SCROLLBAR_MINSIZE)
                {
                    this.m_VerticalScrollBar.size = VERTICAL_SCROLLBAR_MINSIZE;
                }
            }
        }

        /// <summary>
        /// Inverse of the mapping in OnScrollRectValueChanged. It reads the bar's own value rather
        /// than the parameter; a value of 0.75 with a range of 600 passes 150 to localPosY on the
        /// content.
        /// </summary>
        public void OnVerticalScrollBarValueChanged(float value)
        {
            this.m_ScrollMaxVertical = this.ScrollRect.content.rect.height - this.ScrollRect.viewport.rect.height;
            ScrollRect.content.localPosY((1f - this.m_VerticalScrollBar.value) * this.m_ScrollMaxVertical);
        }

        /// <summary>
        /// スクロール位置を変更した時
        /// スクロールバー位置位置を変更する
        /// </summary>
        /// <param name="pos">Position.</param>
        public void OnScrollRectValueChanged(Vector2 pos)
        {
            // The positive-range guard skips the division when the content fits, where the range
            // is zero or negative.
            this.m_ScrollMaxVertical = this.ScrollRect.content.rect.height - this.ScrollRect.viewport.rect.height;
            if (this.m_ScrollMaxVertical > 0.0f)
            {
                this.m_VerticalScrollBar.value = 1.0f - this.ScrollRect.content.localPosition.y / this.m_ScrollMaxVertical;
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
        }
        /// <summary>
        /// Acts only when vertical scrolling is enabled. Both the current point and the press point
        /// are converted into this RectTransform's local space through the UI camera before they
        /// are compared.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (m_ScrollRect.vertical == true)
            {
                RectTransform viewportRT = this.GetComponent<RectTransform>();
                Vector2 localP = new Vector2();
                RectTransformUtility.ScreenPointToLocalPointInRectangle(viewportRT, eventData.position, SingletonMonoBehaviour<GameSystem>.Inst.UICamera, out localP);
                Vector2 pressP = new Vector2();
                RectTransformUtility.ScreenPointToLocalPointInRectangle(viewportRT, eventData.pressPosition, SingletonMonoBehaviour<GameSystem>.Inst.UICamera, out pressP);
                // Compares squared lengths, so the threshold is a drag distance of 32 local units.
                if ((localP - pressP).sqrMagnitude > 32.0f * 32.0f)
                {
                    CustomButton[] buttonList = this.GetComponentsInChildren<CustomButton>();
                    for (int i = 0; i < buttonList.Length; i++)
                    {
                        buttonList[i].ForceEnableHold(false);
                    }
                }
            }
        }
        /// <summary>
        /// Runs on every drag end, whatever the distance, so no child button is left pressed after
        /// a scroll.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            CustomButton[] buttonList = this.GetComponentsInChildren<CustomButton>();
            for (int i = 0; i < buttonList.Length; i++)
            {
                buttonList[i].ForceRelease();
            }
        }
    }
}
