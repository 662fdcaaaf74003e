/*
 * Forwards experience data, playback, play-state queries and skipping to one serialized ExpGauge,
 * and each frame copies the text of m_Source into m_Destination. SelectedCharaInfoState replaces
 * m_Destination through SetDestination during its own Setup, so the copied text lands on whichever
 * level label it picks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
    /// <summary>
    ///経験値ゲージ処理のラッパー.
    /// </summary>
	public class ExpGaugeWrapper : MonoBehaviour
    {
        //----------------------------------------------------------
        // 変数.
        //----------------------------------------------------------
        [SerializeField]
        private ExpGauge m_Gauge;
        [SerializeField]
        private Text m_Source;
        [SerializeField]
        private Text m_Destination;

        //----------------------------------------------------------
        // 関数.
        //----------------------------------------------------------
        public void Setup()
        {

        }

        void Update()
        {
            // Copying runs every frame, but only while both labels exist; passing null to
            // SetDestination stops it.
            if (m_Source != null && m_Destination != null)
            {
                m_Destination.text = m_Source.text;
            }
        }

        public void SetDestination(Text destination)
        {
            m_Destination = destination;
        }

        public void SetExpData(int level, long nowexp, int maxLevel, long needExp)
        {
            // These forwarders use m_Gauge directly, so it must be assigned in the inspector.
            m_Gauge.SetExpData(level, nowexp, maxLevel, needExp);
        }

        public void SetExpData(long rewardExp, int beforeLevel, long beforeExp, int afterLevel, long afterExp, int maxLevel, long[] needExp)
        {
            m_Gauge.SetExpData(rewardExp, beforeLevel, beforeExp, afterLevel, afterExp, maxLevel, needExp);
        }

        /// <summary>
        ///経験値ゲージ再生処理.
        /// </summary>
        /// <returns></returns>
        public void PlayExpGauge()
        {
            m_Gauge.Play(true);
        }

        /// <summary>
        /// 経験値ゲージが再生中か.
        /// </summary>
        public bool IsPlayingExpGauge()
        {
            return m_Gauge.IsPlaying;
        }

        public void SkipExpGaugePlaying()
        {
            m_Gauge.SkipUpdateExp();
        }
    }
}
