/*
 * The size is recomputed every LateUpdate, so screen size changes take effect at once; narrower
 * screens get a larger size, and wider ones keep the base.
 */
using UnityEngine;

namespace Star
{
	// 画面の縦横比が基準と違っても、基準の幅が収まるように正射影カメラのサイズを合わせる.
	[RequireComponent(typeof(Camera))]
	public class AdjustOrthographicCamera : MonoBehaviour
	{
		[SerializeField]
		private float m_BaseWidth = 1334f;
		[SerializeField]
		private float m_BaseHeight = 750f;
		[SerializeField]
		private float m_BaseOrthographicSize = 5f;

		private Camera m_Camera;

		private void LateUpdate()
		{
			if (m_Camera == null)
			{
				m_Camera = GetComponent<Camera>();
			}
			float baseAspect = m_BaseWidth / m_BaseHeight;
			// The height is floored at 1 to avoid dividing by zero.
			float aspect = (float)Screen.width / Mathf.Max(1, Screen.height);
			// Example: 1024x768 gives an aspect of 1.33, below the base 1.78, so the size becomes
			// 5 * 1.78 / 1.33 ≈ 6.67.
			m_Camera.orthographicSize = aspect < baseAspect ? m_BaseOrthographicSize * baseAspect / aspect : m_BaseOrthographicSize;
		}
	}
}
