/*
 * Waits about one second after the scene starts, then loads the scene at build index 1.
 */
using UnityEngine;

public class InitApplication : MonoBehaviour
{
	private const float	m_waitSec = 1.0f;
	protected float m_waitSecWork;
	
	void Awake()
	{
	}

	private void FixedUpdate()
	{
		m_waitSecWork += Time.deltaTime;
		//
		if(m_waitSecWork >= m_waitSec)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(1);
		}
	}
}
