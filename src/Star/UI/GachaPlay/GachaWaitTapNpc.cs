/*
 * Plays an NPC animation again and again with a pause between runs while enabled; when disabled,
 * it stops the animation and resets the NPC's position.
 */
using UnityEngine;

namespace Star.UI.GachaPlay
{
    public class GachaWaitTapNpc : MonoBehaviour
    {
        [SerializeField]
        private NpcIllust m_NpcIllust;

        [SerializeField]
        private Animation m_Anim;

        private bool m_IsEnableAnim;

        /// <summary>
        /// Seconds left before the next play; counts down only while the animation is not playing.
        /// </summary>
        private float m_Wait = MAX_WAIT;

        private const float MAX_WAIT = 2f;
        private const float MIN_WAIT = 2f;


        public void LoadNpc()
        {
            m_NpcIllust.Apply(NpcIllust.eNpc.Summon);

        }

        void Update()
        {
            if (m_IsEnableAnim)
            {
                if (!m_Anim.isPlaying)
                {
                    m_Wait -= Time.deltaTime;
                    if (m_Wait <= 0)
                    {
                        m_Anim.Play();
                        // Both bounds are 2, so every pause is 2 seconds.
                        m_Wait = Random.Range(MIN_WAIT, MAX_WAIT);
                    }
                }
            }
        }

        public void SetEnableAnim(bool flg)
        {
            // m_Wait is not reset here, so enabling again resumes the countdown where it stopped.
            m_IsEnableAnim = flg;

            if (!flg)
            {
                m_Anim.Stop();

                //念のため座標初期化.
                m_NpcIllust.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            }
        }
    }
}
