/*
 * Spins the child RectTransforms of this object around Z, alternating direction by child order, at
 * a speed set through SetSpeed; a speed of zero stops the spinning.
 */
using UnityEngine;

namespace Star.UI.Battle
{
	/// <summary>
	/// 歯車部根元.
	/// </summary>
	public class GearParent : MonoBehaviour
	{
		public const float DEFAULT_SPEED = 200.0f;

		private RectTransform[] m_Gears;
		private float m_Speed = 0.0f;

		//=====================================================================

		/// <summary>
		/// 開始.
		/// </summary>
		private void Start()
		{
			// GetComponentsInChildren includes this object's own RectTransform at index 0, which
			// Update skips.
			m_Gears = this.GetComponentsInChildren<RectTransform>();
		}

		/// <summary>
		/// 更新.
		/// </summary>
		private void Update()
		{
			if(m_Speed != 0)
			{
				for(int i = 0; i < m_Gears.Length; ++i)
				{
					if(i == 0)
					{
						continue;
					}
					// (i % 2) * 2 - 1 is +1 for odd indices and -1 for even ones, so neighbors
					// turn opposite ways. Example: speed 200 turns child 1 by +200 and child 2 by
					// -200 degrees per second.
					m_Gears[i].localEulerAngles = new Vector3(0, 0, m_Gears[i].localEulerAngles.z + m_Speed * ((i % 2) * 2 - 1) * Time.deltaTime);
				}
			}
		}

		/// <summary>
		/// 速度調整.
		/// </summary>
		public void SetSpeed(float speed = -1.0f, bool reverse = false)
		{
			float buf = speed;
			// Any negative speed, including the default -1, becomes DEFAULT_SPEED; reverse then
			// negates it. Example: SetSpeed() gives 200, and SetSpeed(-5, true) gives -200.
			if(buf < 0)
			{
				buf = DEFAULT_SPEED;
			}
			else
			{
				buf = speed;
			}

			if(reverse)
			{
				buf = -buf;
			}

			m_Speed = buf;
		}
		/// <summary>
		/// 停止.
		/// </summary>
		public void Stop()
		{
			this.SetSpeed(0.0f);
		}
	}
}
