/*
 * Drives the first m_UseCreatorNum prefab effect creators. Once GameSystem is available it calls
 * Setup on each of them. Its buttons then start their one-shot or loop coroutines at the origin
 * with no parent, and a slider sets the camera zoom.
 */
using UnityEngine;

namespace Star
{
	public class PrefabEffectViewerMain : MonoBehaviour
	{
        [SerializeField] PrefabEffectCreator[] m_Creators;
        [SerializeField] int m_UseCreatorNum = 1;
        
        [SerializeField] Camera m_Camera;
        [SerializeField] private float m_CameraSizeMin = 0.5f;
        [SerializeField] private float m_CameraSizeMax = 1.3f;

		private eStep m_Step = eStep.None;

		private enum eStep
		{
			None = -1,

            First = 0,
			Main,
		}

		private void Start()
		{
			m_Step = eStep.First;
            // Keeps the count between 1 and the array length; with 3 creators, 0 becomes 1 and 5
            // becomes 3.
            m_UseCreatorNum = Mathf.Clamp(m_UseCreatorNum, 1, m_Creators.Length);
        }

		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.Space))
			{
				Debug.Break();
			}

			switch (m_Step)
			{
				case eStep.First:
				{
					if (SingletonMonoBehaviour<GameSystem>.Inst == null || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
					{
						break;
					}

                    for (int i = 0; i < m_UseCreatorNum; ++i)
                    {
                        // The result of Setup is ignored; a creator with a missing reference logs
                        // an error and stays idle.
                        m_Creators[i].Setup();
                    }

                    m_Step = eStep.Main;
				}
				break;

				case eStep.Main:
				{
				}
				break;
			}
        }

        public void OnClickPlayOneShotButton()
        {
            for (int i = 0; i < m_UseCreatorNum; ++i)
            {
                // The coroutine runs on this viewer, so it stops if this behaviour is destroyed or
                // its GameObject is deactivated.
                StartCoroutine(m_Creators[i].PlayOneShot(Vector3.zero, null));
            }
        }

        public void OnClickPlayLoopButton()
        {
            for (int i = 0; i < m_UseCreatorNum; ++i)
            {
                StartCoroutine(m_Creators[i].PlayLoop(Vector3.zero, null));
            }
        }

        public void OnChangedZoom(float value)
        {
            // Linear zoom: a slider value of 0 gives m_CameraSizeMin and 1 gives m_CameraSizeMax.
            m_Camera.orthographicSize = m_CameraSizeMin + (m_CameraSizeMax - m_CameraSizeMin) * value;
        }
    }
}
