/*
 * Scrolls a row of rainbow images horizontally in an endless loop. Each frame adds speed times
 * delta time to a rate, keeps only its fractional part, and shifts each image left by that
 * fraction of its own width.
 */
namespace Star.UI.Battle
{
    public class OrderTogetherFrame : UnityEngine.MonoBehaviour
    {
        private const int RAINBOW_IMAGE_NUM = 2;
        [UnityEngine.SerializeField] private UnityEngine.RectTransform[] m_RainbowImage = null;
        [UnityEngine.SerializeField] private float m_ScrollSpeed = 1.0f;

        private UnityEngine.GameObject m_GameObject = null;
        private UnityEngine.RectTransform m_RectTransform = null;

        private float m_ScrollRate = 0.0f;

        private UnityEngine.Vector2 m_WorkVec = new UnityEngine.Vector2(0,0);

        public void SetSpeed(float speed)
        {
            m_ScrollSpeed = speed;
        }

        public UnityEngine.GameObject GameObject
        {
            get
            {
                if( m_GameObject == null )
                {
                    m_GameObject = gameObject;
                }

                return m_GameObject;
            }
        }

        /// <summary>
        /// Null until Start has run.
        /// </summary>
        public UnityEngine.RectTransform RectTransform
        {
            get
            {
                return m_RectTransform;
            }
        }

        public void Start()
        {
            m_GameObject = gameObject;

            m_RectTransform = GetComponent<UnityEngine.RectTransform>();
        }

        public void Update()
        {
            m_ScrollRate += m_ScrollSpeed * UnityEngine.Time.deltaTime;
            if( m_ScrollRate >= 1.0f )
            {
                // Keeps only the fraction, so 1.3 becomes 0.3 and the positions repeat every whole
                // cycle.
                m_ScrollRate = m_ScrollRate - (int)m_ScrollRate;
            }

            for( int i = 0 ; i < m_RainbowImage.Length ; i++ )
            {
                // Image i sits i widths to the right, less 1% per index, so neighbouring images
                // overlap slightly; with rate 0.25 and i 1: (−0.25 + 1 − 0.01) × width = 0.74 ×
                // width.
                m_WorkVec.x = -m_ScrollRate + i - 0.01f * i;
                m_WorkVec.y = 0;
                
                m_RainbowImage[i].anchoredPosition = m_RainbowImage[i].rect.width * m_WorkVec;
            }
        }

        public void SetActive(bool flg)
        {
            GameObject.SetActive(flg);
        }
    }
}
