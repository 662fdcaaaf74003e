/*
 * Slides every rect in m_TargetRects leftward across this object's rect in a loop of roughly one
 * second, stacking all of them on the position computed for the first.
 */
namespace Star.UI.Battle
{
    public class OrderArrowEffect : UnityEngine.MonoBehaviour
    {
        protected const float DURATION = 1.0f;
        [UnityEngine.SerializeField] protected UnityEngine.RectTransform[] m_TargetRects;
        protected float m_TimeCount;
        protected UnityEngine.RectTransform m_RectTransform;

        // Start.
        void Start()
        {
            this.m_RectTransform = this.GetComponent<UnityEngine.RectTransform>();
            m_TargetRects[0].position = m_RectTransform.position;
            // The first rect starts 1.5 of its own widths to the right of this object's position.
            m_TargetRects[0].localPosition += new UnityEngine.Vector3(m_TargetRects[0].rect.width * 0.5f + m_TargetRects[0].rect.width, 0);
            for (int i = 1; i < m_TargetRects.Length; i++)
            {
                m_TargetRects[i].position = m_TargetRects[0].position;
            }
        }

        // Update.
        void LateUpdate()
        {
            m_TimeCount += UnityEngine.Time.deltaTime;
            while (m_TimeCount > DURATION)
            {
                m_TimeCount -= 1.0f;
            }

            // this.m_rectTransform.position の方が近いんだけど、UIComponentが相対表示になると動かなくなるので、EditorでRenderModeをWorldに
            // するとマジでバグる様子...
            m_TargetRects[0].position = m_RectTransform.position;
            // The offset is half the arrow width minus the elapsed fraction times (this width +
            // arrow width); with width 200, arrow 40 and t 0.5: 20 − 0.5 × 240 = −100.
            m_TargetRects[0].localPosition += new UnityEngine.Vector3(m_TargetRects[0].rect.width * 0.5f + -m_TimeCount / DURATION * (m_RectTransform.rect.width + m_TargetRects[0].rect.width), 0);
            for (int i = 1; i < m_TargetRects.Length; i++)
            {
                m_TargetRects[i].position = m_TargetRects[0].position;
            }
        }
    }
}
