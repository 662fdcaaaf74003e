/*
 * Shows the current and maximum wave numbers. The animator on the same object is exposed through
 * Anim and fetched on first use.
 */
using Star.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
    namespace UI
    {
        namespace Battle
        {
            public class WaveTitle : MonoBehaviour
            {
                [SerializeField]
                private ImageNumbers m_NowWave = default;
                [SerializeField]
                private ImageNumbers m_MaxWave = default;

                private AnimUIPlayer m_Anim;
                public AnimUIPlayer Anim
                {
                    get
                    {
                        if (m_Anim == null)
                        {
                            m_Anim = GetComponent<AnimUIPlayer>();
                        }
                        return m_Anim;
                    }
                }

                public void Apply(int wave, int maxWave)
                {
                    // The two numbers are only displayed; whether the current wave exceeds the
                    // maximum is not checked.
                    m_NowWave.SetValue(wave);
                    m_MaxWave.SetValue(maxWave);
                }
            }
        }
    }
}
