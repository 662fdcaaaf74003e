/*
 * Pins a category menu to a fixed layout and turns vertical scrolling on or off by content size.
 * Unity calls Reset when the component is added or reset. It also runs from OnValidate in the
 * editor and from Start, so the anchors, size and position are reapplied and the list is scrolled
 * back to its top each time. LateUpdate allows vertical scrolling only while the content is taller
 * than the viewport.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
    /// <summary>
    /// カテゴリメニュー
    /// </summary>
    public class CategorySelectMenu : MonoBehaviour
    {
        /// <summary>
        /// スクロール
        /// </summary>
        [SerializeField] private ScrollRect m_Scroll;

        private readonly Vector2 SIZEDELTA = new Vector2(596, -115);

        private void Reset()
        {
            RectTransform rectTransform = GetComponent<RectTransform>();
            rectTransform.anchorMin = new Vector2(0.5f, 0f);
            rectTransform.anchorMax = new Vector2(0.5f, 1f);
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            rectTransform.sizeDelta = this.SIZEDELTA;
            rectTransform.localPosition = new Vector3(342,-36, 0);

            this.SetVerticalNormalizedPosition(1);
        }
        private void OnValidate()
        {
            this.Reset();
        }

        private void Start()
        {
            this.Reset();
        }

        private void LateUpdate()
        {
            if (m_Scroll.content.rect.height > m_Scroll.viewport.rect.height)
            {
                m_Scroll.vertical = true;
            }
            else
            {
                m_Scroll.vertical = false;
            }
        }

        public void SetVerticalNormalizedPosition(float value)
        {
            FixScrollRect component = m_Scroll.gameObject.GetComponent<FixScrollRect>();
            // Without a FixScrollRect on the scroll object, the request is ignored.
            if (component != null)
            {
                component.SetVerticalNormalizedPosition(value);
            }
        }

        public float GetVerticalNormalizedPosition()
        {
            return m_Scroll.verticalNormalizedPosition;
        }
    }
}
