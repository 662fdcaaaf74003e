/*
 * Advances the clip of a sibling Animation component by real elapsed time while Time.timeScale is
 * zero, so it keeps moving during a pause. Update keeps the previous realtimeSinceStartup in
 * m_BeforeTime and adds the difference to the clip's AnimationState time each frame. Tracking is
 * dropped whenever the animation stops or time runs normally.
 */
using UnityEngine;

namespace Star.UI
{
    /// <summary>
    /// 停止状態でも常に再生できるアニメーション.
    /// </summary>
	public class AlwaysAnimation : MonoBehaviour
    {
        //----------------------------------------------------------
        // 変数.
        //----------------------------------------------------------
        private Animation m_Animation;
        /// <summary>
        /// -1 means not tracking; it is reset whenever the animation stops or the game is not paused.
        /// </summary>
        private float m_BeforeTime = -1;

        /// <summary>
        /// Looks up the Animation component on first use and caches it for later frames.
        /// </summary>
        private Animation Animation { get { if (m_Animation == null) { m_Animation = GetComponent<Animation>(); } return m_Animation; } }

        //----------------------------------------------------------
        // 関数.
        //----------------------------------------------------------
        /// <summary>
        /// 再生できるのであれば時間を経過させます.
        /// </summary>
        void Update()
        {
            if (Animation.isPlaying == true)
            {
                // ゲーム停止中のみ処理.
                if (Time.timeScale == 0.0f)
                {
                    if (m_BeforeTime == -1)
                    {
                        // The first paused frame only seeds the timestamp, so the delta added
                        // below is zero rather than the whole time since startup.
                        m_BeforeTime = Time.realtimeSinceStartup;
                    }

                    // リアルタイムに時間を追加.
                    var clipState = Animation[Animation.clip.name];
                    // Example: realtime 10.00 last frame and 10.05 now adds 0.05 seconds to the
                    // clip, whatever the timeScale.
                    clipState.time += Time.realtimeSinceStartup - m_BeforeTime;
                    m_BeforeTime = Time.realtimeSinceStartup;
                }
                else
                {
                    m_BeforeTime = -1;
                }
            }
            else
            {
                m_BeforeTime = -1;
            }
        }
    }
}
