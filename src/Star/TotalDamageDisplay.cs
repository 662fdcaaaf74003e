/*
 * Shows a total-damage number, a recovery number, or both, for a given time, then plays them out.
 * Play picks which TotalDamage widgets to show and starts them. Update waits until the display
 * time has passed and neither widget is still animating, then plays out each visible widget once.
 */
using Star.UI;
using UnityEngine;

namespace Star
{
    namespace UI
    {
        namespace Battle
        {
            public class TotalDamageDisplay : MonoBehaviour
            {
                [SerializeField]
                private TotalDamage m_Number = default;
                [SerializeField]
                private TotalDamage m_RecoverNumber = default;
                
                [SerializeField]
                private GameObject m_NumberObj = default;
                [SerializeField]
                private GameObject m_RecoverObj = default;

                private float m_PlayTime;
                private float m_DisplayTime;
                private bool m_IsPlay;

                private GameObject m_GameObject = null;
                /// <summary>
                /// The GameObject is cached on first access.
                /// </summary>
                public GameObject GameObject
                {
                    get
                    {
                        if( m_GameObject == null )
                        {
                            m_GameObject = this.gameObject;
                        }
                        return m_GameObject;
                    }
                }

                public void Play( float time, int totalDamage, int totalRecover, int bonus = 0 )
                {
                    GameObject.SetActive( true );
                    // Damage is shown only when totalDamage is zero or negative, and its negation
                    // is displayed. Example: −1500 shows 1500, while any positive value hides the
                    // damage number.
                    if (totalDamage <= 0)
                    {
                        m_NumberObj.SetActive(true);
                        m_Number.PlayIn(-totalDamage, bonus);
                    }
                    else
                    {
                        m_NumberObj.SetActive(false);
                    }

                    // Recovery is shown only when positive, and its value is passed on unchanged.
                    // The same bonus goes to both numbers.
                    if(totalRecover > 0)
                    {
                        m_RecoverObj.SetActive(true);
                        m_RecoverNumber.PlayIn(totalRecover, bonus);
                    }
                    else
                    {
                        m_RecoverObj.SetActive(false);
                    }

                    // Calling Play again restarts the display timer and the replay.
                    m_IsPlay = true;
                    m_PlayTime = 0.0f;
                    m_DisplayTime = time;
                }

                public void PlayTotalDamageOnly( float time, int totalDamage, int bonus )
                {
                    // A recovery of 0 keeps the recovery number hidden.
                    Play( time, totalDamage, 0, bonus);
                }

                public void PlayTotalRecoverOnly( float time, int totalRecover, int bonus )
                {
                    // Passing 1 as damage hides the damage number, because Play shows it only for
                    // values of zero or below.
                    Play( time, 1, totalRecover, bonus);
                }

                void Update()
                {
                    if( m_IsPlay )
                    {
                        // PlayOut waits for both the display time and the end of both widgets'
                        // IsPlaying.
                        if ( m_PlayTime > m_DisplayTime)
                        {
                            if (!m_Number.IsPlaying && !m_RecoverNumber.IsPlaying)
                            {
                                // Only the widgets made active by Play are played out.
                                if(m_NumberObj.activeSelf)
                                {
                                    m_Number.PlayOut();
                                }

                                if(m_RecoverObj.activeSelf)
                                {
                                    m_RecoverNumber.PlayOut();
                                }

                                // Clearing the flag means PlayOut is issued once per Play.
                                m_IsPlay = false;
                            }
                        }
                        m_PlayTime += Time.deltaTime;
                    }
                }
            }
        }
    }
}
