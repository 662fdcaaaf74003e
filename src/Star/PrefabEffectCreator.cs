/*
 * Keeps one hidden instance of a prefab wrapped in an EffectHandler and plays it either once or
 * looped. Setup() checks both serialized references and arms the Setup step. The next Update
 * instantiates the prefab, ensures it has an EffectHandler, deactivates it, calls the handler's
 * Setup and moves to Main. The play coroutines activate that instance and play it turned 180
 * degrees around Y, with WrapMode.Once or WrapMode.Loop at m_AnimSpeed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Star
{
    public class PrefabEffectCreator : MonoBehaviour
    {
        [SerializeField] private GameObject m_PrefabModel;
        [SerializeField] private GalvitiaAnimClipHolder m_PrefabAnim;
        [SerializeField] private float m_AnimSpeed = 1f;
        /// <summary>
        /// Seconds to wait before a one-shot play; zero or less plays without waiting.
        /// </summary>
        [SerializeField] private float m_PlayOneShotDelay;

        private enum eStep
        {
            None = 0,

            Setup,

            Main,
        }

        /// <summary>
        /// Starts at None (0), so Update does nothing until Setup() succeeds.
        /// </summary>
        private eStep m_Step;

        private EffectHandler m_EffectHandler;

        void Update()
        {
            switch(m_Step)
            {
                case eStep.Setup:
                {
                    GameObject inst = GameObject.Instantiate<GameObject>(m_PrefabModel);
                    // An EffectHandler already on the prefab is reused; otherwise one is added.
                    m_EffectHandler = inst.GetComponent<EffectHandler>();
                    if(m_EffectHandler == null)
                    {
                        m_EffectHandler = inst.AddComponent<EffectHandler>();
                    }
                    // Kept inactive until a play call switches it on.
                    inst.SetActive(false);

                    m_EffectHandler.Setup();

                    m_Step = eStep.Main;
                }
                break;

                case eStep.Main:
                    break;
            }
        }

        public bool Setup()
        {
            if (m_PrefabModel == null)
            {
                Debug.LogErrorFormat("PrerabEffectCreator >>> PrefabModel is null.");
                return false;
            }

            if (m_PrefabAnim == null)
            {
                Debug.LogErrorFormat("PrerabEffectCreator >>> PrefabAnim is null.");
                return false;
            }

            m_Step = eStep.Setup;

            return true;
        }

        public IEnumerator PlayOneShot(Vector3 pos, Transform parent)
        {
            // Each of these checks waits a single frame and is not repeated.
            if(m_Step != eStep.Main)
            {
                yield return null;
            }

            if(m_EffectHandler != null)
            {
                yield return null;
            }

            if(m_PlayOneShotDelay > 0f)
            {
                yield return new WaitForSeconds(m_PlayOneShotDelay);
            }

            // m_EffectHandleをnewしてからだとnullを参照します.
            if (m_EffectHandler != null)
            {
                m_EffectHandler.gameObject.SetActive(true);
                m_EffectHandler.Play(pos, Quaternion.Euler(0f, 180f, 0f), Vector3.one, parent, true ,WrapMode.Once, m_AnimSpeed);
            }
        }

        public IEnumerator PlayLoop(Vector3 pos, Transform parent)
        {
            if (m_Step != eStep.Main)
            {
                yield return null;
            }

            if (m_EffectHandler != null)
            {
                yield return null;
            }

            // m_EffectHandleをnewしてからだとnullを参照します.
            if (m_EffectHandler != null)
            {
                m_EffectHandler.gameObject.SetActive(true);
                // Same as PlayOneShot but looping and with no delay.
                m_EffectHandler.Play(pos, Quaternion.Euler(0f, 180f, 0f), Vector3.one, parent, true, WrapMode.Loop, m_AnimSpeed);
            }
        }
    }   // class PrefabEffectcreator
}   // namespace Star
