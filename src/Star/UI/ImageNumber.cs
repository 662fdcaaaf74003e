/*
 * Shows a single digit on a UI Image by swapping in one of ten serialized sprites, and lets
 * callers tint it, show or hide its GameObject, and reach its RectTransform for positioning.
 */
namespace Star.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    public class ImageNumber : MonoBehaviour
    {
        [SerializeField] Image m_Image;

        [SerializeField] Sprite m_0;
        [SerializeField] Sprite m_1;
        [SerializeField] Sprite m_2;
        [SerializeField] Sprite m_3;
        [SerializeField] Sprite m_4;
        [SerializeField] Sprite m_5;
        [SerializeField] Sprite m_6;
        [SerializeField] Sprite m_7;
        [SerializeField] Sprite m_8;
        [SerializeField] Sprite m_9;

        private RectTransform m_Transform;
        /// <summary>
        /// Fetches the RectTransform on first use if Awake has not run yet, so callers can position
        /// an instance that has never been active.
        /// </summary>
        public RectTransform CacheRectTransform
        {
            get
            {
                if (m_Transform == null)
                {
                    m_Transform = gameObject.GetComponent<RectTransform>();
                }
                return m_Transform;
            }
        }

        private void Awake()
        {
            if (m_Transform == null)
            {
                m_Transform = gameObject.GetComponent<RectTransform>();
            }
        }

        public void SetValue(int value)
        {
            // Only 0 through 9 map to a sprite; any other value, including a negative one, leaves
            // the current sprite unchanged.
            switch (value)
            {
                case 0: m_Image.sprite = m_0; break;
                case 1: m_Image.sprite = m_1; break;
                case 2: m_Image.sprite = m_2; break;
                case 3: m_Image.sprite = m_3; break;
                case 4: m_Image.sprite = m_4; break;
                case 5: m_Image.sprite = m_5; break;
                case 6: m_Image.sprite = m_6; break;
                case 7: m_Image.sprite = m_7; break;
                case 8: m_Image.sprite = m_8; break;
                case 9: m_Image.sprite = m_9; break;
            }
        }

        public void SetColor(Color color)
        {
            m_Image.color = color;
        }

        /// <summary>
        /// Toggles the whole GameObject, not just the Image, so hiding also deactivates every child
        /// of this object.
        /// </summary>
        public void SetEnableRender(bool flg)
        {
            gameObject.SetActive(flg);
        }
    }
}
