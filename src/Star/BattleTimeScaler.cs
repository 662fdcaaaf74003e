/*
 * Drives Unity's global Time.timeScale as a base scale multiplied by a temporary change scale.
 * SetChangeTimeScale starts a timed change. Each Update measures real elapsed time, counts the
 * change down, eases it back toward 1 over the final revert window, and then writes the product to
 * Time.timeScale. Update must run every frame for a change to expire, and SetBaseTimeScale only
 * takes effect on the next Update.
 */
using UnityEngine;


namespace Star
{
    /// <summary>
    /// バトルでのタイムスケール操作クラス
    /// </summary>
    public class BattleTimeScaler
    {
        float m_ChangeTimeScaleSec;
        float m_ChangeTimeScaleSecRevert;
        bool m_IsChangeTimeScale;

        float m_BeforeTime = -1.0f;
        float m_BaseTimeScale = 1.0f;
        float m_ChangeTimeScale = 1.0f;
        float m_ChangeTimeScaleInit = 1.0f;

        /// <summary>
        /// このクラスで設定されたタイムスケールが変更されているかどうか
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update()
        {
            // The -1 value marks the first call, which therefore sees a dt of 0; real time is used
            // so the measured step is not itself slowed by the timeScale being set.
            if (m_BeforeTime == -1.0f)
            {
                m_BeforeTime = Time.realtimeSinceStartup;
            }
            float dt = Time.realtimeSinceStartup - m_BeforeTime;
            m_BeforeTime = Time.realtimeSinceStartup;

            // 変更タイムスケール時間を更新
            if (m_IsChangeTimeScale)
            {
                m_ChangeTimeScaleSec -= dt;

                if (m_ChangeTimeScaleSec < 0.0f)
                {
                    m_ChangeTimeScaleSec = 0.0f;
                }

                // タイムスケールを戻すようにしている場合
                if (m_ChangeTimeScaleSecRevert > 0.0f && m_ChangeTimeScaleSec <= m_ChangeTimeScaleSecRevert)
                {
                    // 戻す時間の残り比を計算
                    float revertLerp = (m_ChangeTimeScaleSecRevert - m_ChangeTimeScaleSec) / m_ChangeTimeScaleSecRevert;
                    // Example: a 1.5 s revert window with 0.75 s left gives (1.5 - 0.75) / 1.5 =
                    // 0.5, so the scale sits halfway between the starting change scale and 1.
                    revertLerp = Mathf.Clamp(revertLerp, 0.0f, 1.0f);
                    m_ChangeTimeScale = Mathf.Lerp(m_ChangeTimeScaleInit, 1.0f, revertLerp);
                }

                // At zero the change ends outright, which also covers the case of no revert
                // window.
                if (m_ChangeTimeScaleSec <= 0.0f)
                {
                    m_ChangeTimeScale = 1.0f;
                    m_IsChangeTimeScale = false;
                }
            }

            // タイムスケールを決定
            Time.timeScale = m_BaseTimeScale * m_ChangeTimeScale;
        }

        /// <summary>
        /// 基本タイムスケールを設定
        /// </summary>
        /// <param name="baseTimeScale">基本タイムスケール</param>
        public void SetBaseTimeScale(float baseTimeScale)
        {
            m_BaseTimeScale = baseTimeScale;
        }

        /// <summary>
        /// 変更タイムスケールを設定
        /// </summary>
        /// <param name="changeTimeScale">変更タイムスケール</param>
        /// <param name="changeTimeScaleSec">変更タイムスケール時間</param>
        /// <param name="changeTimeScaleSecRevertRatio">タイムスケールを戻す時間比</param>
        public void SetChangeTimeScale(float changeTimeScale, float changeTimeScaleSec, float changeTimeScaleSecRevertRatio = 1.0f)
        {
            m_ChangeTimeScale = m_ChangeTimeScaleInit = changeTimeScale;
            m_ChangeTimeScaleSec = changeTimeScaleSec;
            // The revert window is changeTimeScaleSec × (1 - ratio). Example: 2 s with ratio 0.25
            // gives 1.5, so easing starts once 1.5 s remain; the default ratio of 1 gives 0, so
            // the scale stays fixed and snaps back to 1 when the time runs out.
            m_ChangeTimeScaleSecRevert = changeTimeScaleSec - m_ChangeTimeScaleSec * changeTimeScaleSecRevertRatio;
            m_IsChangeTimeScale = true;
        }
    }
}
