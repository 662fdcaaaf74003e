/*
 * Plays legacy Animation clips as an AnimUIBase. The in step plays m_InClip forward. The out step
 * either plays the same clip backward from its end in return mode, or plays m_OutClip forward.
 * Update clears m_IsPlaying once the Animation component stops, which is how AnimUIPlayer learns
 * the clip finished. Show and Hide park the in clip at its end or start with speed 0. The
 * Animation component is fetched on first use.
 */
using UnityEngine;

namespace Star.UI
{
    public class AnimationUI : AnimUIBase
    {
        [SerializeField]
        private bool m_ReturnMode = true;
        [SerializeField]
        private AnimationClip m_InClip = null;
        [SerializeField]
        private AnimationClip m_OutClip = null;

        private Animation m_Animation = null;

        protected override void Update()
        {
            base.Update();

            // base.Update runs first, so a reserved play has already fetched m_Animation and
            // called Play this frame before isPlaying is checked.
            if(m_IsPlaying && !m_Animation.isPlaying)
            {
                m_IsPlaying = false;
            }
        }


        protected override void ExecutePlayIn()
        {
            if(m_Animation == null)
            {
                m_Animation = GetComponent<Animation>();
            }
            m_Animation.Stop();

            if (m_InClip != null) {
                m_Animation.clip = m_InClip;
                // Speed is reset to 1 because an earlier out, Show or Hide may have left this
                // clip's state at -1 or 0.
                m_Animation[m_InClip.name].speed = 1;
            }

            m_Animation.Play();
        }

        protected override void ExecutePlayOut()
        {
            if(m_Animation == null)
            {
                m_Animation = GetComponent<Animation>();
            }

            m_Animation.Stop();

            if (m_ReturnMode) {
                if (m_InClip != null) {
                    m_Animation.clip = m_InClip;
                    // Reverse playback starts at normalizedTime 1 with speed -1, so the in clip
                    // runs from its last frame back to its first.
                    m_Animation[m_InClip.name].normalizedTime = 1;
                    m_Animation[m_InClip.name].speed = -1;
                }
            } else {
                if(m_OutClip != null)
                {
                    m_Animation.clip = m_OutClip;
                    m_Animation[m_OutClip.name].speed = 1;
                }
            }

            m_Animation.Play();

        }

        public override void Hide()
        {
            base.Hide();

            if(m_Animation == null)
            {
                m_Animation = GetComponent<Animation>();
            }

            if (m_InClip != null) {
                m_Animation.clip = m_InClip;
                // Parks the in clip at its start with speed 0 without calling Play.
                m_Animation[m_InClip.name].normalizedTime = 0;
                m_Animation[m_InClip.name].speed = 0;
            }
        }

        public override void Show()
        {
            base.Show();

            if(m_Animation == null)
            {
                m_Animation = GetComponent<Animation>();
            }

            if (m_InClip != null) {
                m_Animation.clip = m_InClip;
                // Parks the in clip at its end with speed 0, the pose the in step finishes on.
                m_Animation[m_InClip.name].normalizedTime = 1;
                m_Animation[m_InClip.name].speed = 0;
            }
        }
    }
}
