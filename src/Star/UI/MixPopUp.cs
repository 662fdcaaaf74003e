/*
 * Shows a popup animation and, given a success level, first shows or hides two child objects. It
 * can also hide itself automatically. PlayInOut starts the in-animation and sets m_AutoOut. Update
 * watches m_Anim.IsEnd, then counts down INTERVAL_INOUT seconds of frame time in m_Wait and calls
 * PlayOut. m_AutoOut and m_Wait are the state shared between PlayInOut and Update.
 */
using UnityEngine;

namespace Star.UI
{
    /// <summary>
    /// 混ぜ合わせのポップアップ
    /// </summary>
    public class MixPopUp : MonoBehaviour
    {
        private const float INTERVAL_INOUT = 1.0f;  // 演出と演出の間隔

        [SerializeField]
        private GameObject m_Great;
        [SerializeField]
        private GameObject m_Big;
        /// <summary>ポップアップのアニメーション</summary>
        [SerializeField]
        private AnimUIPlayer m_Anim;

        private bool m_AutoOut;
        private float m_Wait;

        /// <summary>
        /// 演出入
        /// </summary>
        public void PlayIn(int successLv = -1)
        {
            // A negative level, such as the default -1, leaves both objects as they were. Level 0
            // hides both, 1 shows m_Big and hides m_Great, and 2 or more shows both.
            if (successLv >= 0)
            {
                if (m_Great != null)
                {
                    if (successLv < 2)
                    {
                        m_Great.SetActive(false);
                    }
                    else {
                        m_Great.SetActive(true);
                    }
                }

                if (m_Big != null)
                {
                    if (successLv < 1)
                    {
                        m_Big.SetActive(false);
                    }
                    else {
                        m_Big.SetActive(true);
                    }
                }
            }

            m_Anim.PlayIn();
        }

        /// <summary>
        /// 演出出
        /// </summary>
        public void PlayOut()
        {
            m_Anim.PlayOut();
        }

        public void PlayInOut(int successLv)
        {
            this.PlayIn(successLv);
            this.m_AutoOut = true;
            // The wait is cleared here so no countdown runs during the in-animation; Update
            // sets it to the full interval once IsEnd is seen.
            this.m_Wait = 0.0f;
        }

        private void Update()
        {
            if(m_AutoOut && this.m_Anim.IsEnd)
            {
                // Clearing m_AutoOut makes this start the countdown once per PlayInOut. At 60 fps
                // each frame takes about 0.0167 s off the 1.0 s wait, so PlayOut runs after about
                // 60 frames.
                m_Wait = INTERVAL_INOUT;
                m_AutoOut = false;
            }

            if(m_Wait > 0.0f)
            {
                m_Wait -= Time.deltaTime;
                // The wait ends at zero or below, so the outer check fails on later frames and
                // PlayOut is called once.
                if(m_Wait <= 0.0f)
                {
                    this.PlayOut();
                }
            }
        }
    }
}
