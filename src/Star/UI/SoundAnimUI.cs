/*
 * Plays a sound effect as the in or out step. The Execute methods only arm a flag and reset a
 * timer. Update adds elapsed time and plays m_InSound or m_OutSound once the matching delay is
 * passed, then clears m_IsPlaying so AnimUIPlayer can finish. Arming one direction disarms the
 * other. Show and Hide disarm both without calling the base versions.
 */
using UnityEngine;

namespace Star.UI
{
	public class SoundAnimUI : AnimUIBase
	{
        [SerializeField]
        private eSoundSeListDB m_InSound = 0;
        [SerializeField]
        private float m_DelayInSe = 0f;

        [SerializeField]
        private eSoundSeListDB m_OutSound = 0;
        [SerializeField]
        private float m_DelayOutSe = 0f;

        private bool m_ReservePlayIn = false;
        private bool m_ReservePlayOut = false;

        private float m_TimeCount = 0f;

        protected override void ExecutePlayIn()
        {
            m_ReservePlayIn = true;
            m_ReservePlayOut = false;

            m_TimeCount = 0;
        }

        protected override void ExecutePlayOut()
        {
            m_ReservePlayOut = true;
            m_ReservePlayIn = false;

            m_TimeCount = 0;
        }

		public override void Hide()
		{
            m_ReservePlayIn = false;
            m_ReservePlayOut = false;
		}

		public override void Show()
		{
            m_ReservePlayIn = false;
            m_ReservePlayOut = false;
		}

        protected override void Update()
        {
            // base.Update may arm a flag in this same call, so the timer starts counting in the
            // frame the play begins.
            base.Update();

            if(m_ReservePlayIn)
            {
                m_TimeCount += Time.deltaTime;

                // The check is strictly greater. With delay 0 the first frame's deltaTime already
                // passes it, so the sound plays in the frame the play starts. With delay 0.5 it
                // plays once more than 0.5 seconds have accumulated.
                if(m_TimeCount > m_DelayInSe)
                {
                    SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(m_InSound);

                    // Cleared only after the sound is triggered, so the whole sequence waits for
                    // the delay.
                    m_IsPlaying = false;

                    m_ReservePlayIn = false;
                }
            }
            else if(m_ReservePlayOut)
            {
                m_TimeCount += Time.deltaTime;

                if (m_TimeCount > m_DelayOutSe)
                {
                    SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(m_OutSound);

                    m_IsPlaying = false;

                    m_ReservePlayOut = false;
                }
            }
        }
    }
}
