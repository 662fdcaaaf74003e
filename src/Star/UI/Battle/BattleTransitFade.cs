/*
 * Runs the battle transition screen: a BattleFade in a given color, black by default, shown
 * animated or instantly and then hidden. Every show call activates the object, sets the color and
 * starts the fade. The overloads that take wave numbers also fill in the wave title and play its
 * intro. Callers poll IsShowComplete or IsHideComplete to learn when the fade has finished.
 */
namespace Star.UI.Battle
{
    using UnityEngine;

    public class BattleTransitFade : MonoBehaviour
    {
        [SerializeField] private BattleFade m_Fade;
        [SerializeField] private WaveTitle m_Title;

        /// <summary>
        /// Filled from gameObject on the first read of the GameObject property, then reused.
        /// </summary>
        private GameObject m_GameObject;

        public GameObject GameObject
        {
            get
            {
                if (m_GameObject == null)
                {
                    m_GameObject = gameObject;
                }
                return m_GameObject;
            }
        }

        void SetColor(Color color)
        {
            m_Fade.SetColor(color);
        }

        public void PlayInQuick(Color color, int waveIndex, int waveMax)
        {
            GameObject.SetActive(true);
            SetColor(color);
            m_Fade.ShowQuick();
            // The wave index is zero-based, while the title is shown one-based: index 0 of 3
            // passes 1 and 3.
            m_Title.Apply(waveIndex+1,waveMax);
            m_Title.Anim.PlayIn();
        }

        public void PlayInQuick(int waveIndex, int waveMax)
        {
            PlayInQuick(Color.black, waveIndex, waveMax);
        }

        public void PlayIn(Color color, int waveIndex, int waveMax)
        {
            GameObject.SetActive(true);
            SetColor(color);
            m_Fade.Show();
            m_Title.Apply(waveIndex + 1, waveMax);
            m_Title.Anim.PlayIn();
        }

        public void PlayIn(int waveIndex, int waveMax)
        {
            PlayIn(Color.black, waveIndex, waveMax);
        }

        public void PlayIn(Color color)
        {
            GameObject.SetActive(true);
            SetColor(color);
            m_Fade.Show();
        }

        public void PlayIn()
        {
            PlayIn(Color.black);
        }

        public void PlayInQuick(Color color)
        {
            GameObject.SetActive(true);
            SetColor(color);
            m_Fade.ShowQuick();
        }

        public void PlayInQuick()
        {
            PlayInQuick(Color.black);
        }

        public void PlayOut()
        {
            // The object is activated first, so the hide starts on an active object.
            GameObject.SetActive(true);
            m_Fade.Hide();
            // The title's out animation plays even if the screen was shown without one.
            m_Title.Anim.PlayOut();
        }

        /// <summary>
        /// Both completion checks are identical, so the caller has to know whether a show or a hide
        /// was started.
        /// </summary>
        public bool IsShowComplete()
        {
            return !m_Fade.IsPlaying;
        }

        public bool IsHideComplete()
        {
            return !m_Fade.IsPlaying;
        }

        public bool IsEnableRender()
        {
            // Rendering counts as enabled in every fade state except Hide.
            return m_Fade.state != BattleFade.eState.Hide;
        }
    }
}
