/*
 * Renders an integer as a row of ImageNumber digits, element 0 being the ones place, optionally
 * hiding leading zeros and recentring the visible digits. SetValue splits the magnitude into
 * digits from the highest slot down, counts the shown slots and, with auto centring on, sets each
 * slot's x from that count; SetColor and SetScale only restyle.
 */
namespace Star.UI
{
    using UnityEngine;

    public class ImageNumbers : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("１の位～")]
        ImageNumber[] m_Numbers;

        [SerializeField] private bool m_RenderOffOnZero = true;

        [SerializeField]
        private bool m_EnableAutoCenterling;

        [SerializeField]
        private float m_CenterlingOneDigitInterval = 64;

        private RectTransform m_RectTransform;

        public void SetValue(int value)
        {
            int workValue = value;
            if (workValue < 0)
            {
                workValue = -workValue;
            }
            int maxDigit = 0;

            // True while every higher slot so far is zero, so only leading zeros hide; a zero
            // after a nonzero digit stays shown.
            bool sameAsLowDigit = true;
            for (int i = m_Numbers.Length - 1; i >= 0; --i)
            {
                int i_Work = (int)Mathf.Pow(10, i);
                int i_Work2 = workValue / i_Work;
                m_Numbers[i].SetValue(i_Work2);
                if (i != 0)
                {
                    if (m_RenderOffOnZero && sameAsLowDigit && i_Work2 == 0)
                    {
                        m_Numbers[i].SetEnableRender(false);
                    }
                    else
                    {
                        m_Numbers[i].SetEnableRender(true);
                        ++maxDigit;
                    }
                    sameAsLowDigit = sameAsLowDigit && (i_Work2 == 0);
                    workValue = workValue % i_Work;
                }
                else
                {
                    // The ones slot is always counted and never hidden here, so zero shows as one
                    // digit.
                    maxDigit = maxDigit + 1;
                }
            }

            if (m_EnableAutoCenterling)
            {
                // Centres visible digits on x = 0 with the ones digit rightmost: value 42 in three
                // slots at interval 64 gives add 32, so the slots sit at 32, -32 and -96.
                float add = m_CenterlingOneDigitInterval * (maxDigit - 1) / 2.0f;
                for (int i = 0; i < m_Numbers.Length; ++i)
                {
                    float workPosition = -(i * m_CenterlingOneDigitInterval) + add;
                    m_Numbers[i].CacheRectTransform.localPosition = new Vector3(workPosition, m_Numbers[i].CacheRectTransform.localPosition.y, m_Numbers[i].CacheRectTransform.localPosition.z);
                }
            }
        }

        public void SetColor(Color color)
        {
            for (int i = m_Numbers.Length - 1; i >= 0; --i)
            {
                m_Numbers[i].SetColor(color);
            }
        }
        public void SetScale(float scale)
        {
            if (m_RectTransform == null)
            {
                m_RectTransform = GetComponent<RectTransform>();
            }
            m_RectTransform.localScale = Vector3.one * scale;
        }

        public ImageNumber GetNumber(int idx)
        {
            return m_Numbers[idx];
        }
    }
}
