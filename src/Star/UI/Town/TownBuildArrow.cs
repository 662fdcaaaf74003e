/*
 * Bobs a guide arrow up and down around its starting local position.
 */
using UnityEngine;

namespace Star.UI.Town
{
    /// <summary>
    /// タウン建築案内「↓」
    /// </summary>
    public class TownBuildArrow : MonoBehaviour
    {
        private RectTransform m_RectTransform;
        [SerializeField] private float m_Radius = 20f;

        private Vector3 m_ArrowPos = new Vector3(0f, 000f, 0f);
        private Vector3 m_WorkVec = new Vector3(0f, 0f, 0f);

        void Start()
        {
            m_RectTransform = GetComponent<RectTransform>();
            // The base position is captured once, and Update adds the offset to it instead of
            // accumulating.
            m_ArrowPos = m_RectTransform.localPosition;
        }

        void Update()
        {
            // The offset swings between -m_Radius and +m_Radius (20 units by default) and repeats
            // about every 6.28 seconds.
            m_WorkVec.y = Mathf.Sin(Time.time) * m_Radius;
            m_RectTransform.localPosition = m_ArrowPos + m_WorkVec;
        }

        /// <summary>
        /// 有効化/無効化設定
        /// </summary>
        public void SetActive(bool flg)
        {
            gameObject.SetActive(flg);
        }
    }
}
