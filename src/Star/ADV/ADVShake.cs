/*
 * Shakes this object around the local position captured in Awake by chaining iTween moves, one per
 * cycle, until a time limit runs out, then eases it back. Shake stores the settings for each axis
 * and starts the first move. When a tween finishes, OnComplete either picks the next target here
 * or, in the all-shake or this-character modes, passes the step to ADVPlayer, whose random values
 * are then used. Update counts elapsed time and ends the loop, and StopShake ends it at once.
 */
using System.Collections;
using UnityEngine;
using System;

namespace Star.ADV
{
	public class ADVShake : MonoBehaviour
	{
		private bool m_IsShake = false;
		private bool m_IsAllShake = false;
		private bool m_IsThisCharaShake = false;
		private float m_ShakeTimeCount = 0.0f;
		private float m_ShakeMaxTime = 0.0f;
		private float m_Cycle = 0.0f;
		private int m_MoveCount = 0;

		private GameObject m_GameObject = null;
		private Transform m_Transform = null;
		private ADVPlayer m_Player = null;
		private Vector3 m_OrigPos = Vector3.zero;

		/// <summary>
		/// Index 0 holds the x-axis settings and index 1 the y-axis settings, and
		/// MoveToNextPosition writes them to pos.x and pos.y in that order.
		/// </summary>
		private ShakeData[] m_ShakeData = new ShakeData[2];
		/// <summary>
		/// Set when a tween step finishes. Cleared when the next target is chosen or the shake
		/// ends. Read through IsNeedMoveToNext.
		/// </summary>
		private bool m_NeedMoveToNext = false;

		void Awake()
		{
			UpdateTransform();
		}

		void Update()
		{
			if (m_IsShake)
			{
				m_ShakeTimeCount += Time.deltaTime;
				// Once m_IsShake is false, both MoveToNextPosition overloads return early, so no
				// further step starts; only the return tween runs.
				if (m_ShakeTimeCount >= m_ShakeMaxTime)
				{
					m_IsShake = false;
					m_NeedMoveToNext = false;
					m_ShakeTimeCount = 0.0f;
					ReturnToOrig();
				}
			}
		}


		public void Shake(ADVPlayer player, bool isAllShake, bool isThisCharaShake, eShakeType xType, float xRadius, eShakeType yType, float yRadius, float cycle, float time)
		{
			m_Player = player;

			m_IsAllShake = isAllShake;
			m_IsThisCharaShake = isThisCharaShake;
			m_IsShake = true;

			// Snaps back to rest so a new shake starts from the origin rather than wherever a
			// previous tween left the object.
			m_Transform.localPosition = m_OrigPos;

			m_ShakeData[0].m_Type = xType;
			m_ShakeData[0].m_Radius = xRadius;
			m_ShakeData[1].m_Type = yType;
			m_ShakeData[1].m_Radius = yRadius;

			m_Cycle = cycle;

			m_ShakeTimeCount = 0.0f;
			m_ShakeMaxTime = time;

			m_MoveCount = 0;
			MoveToNextPosition();
		}

		public void RestartShake()
		{
			MoveToNextPosition();
		}

		private void MoveToNextPosition()
		{
			if (!m_IsShake) { return; }

			m_MoveCount++;
			Vector3 pos = Vector3.zero;

			for (int i = 0; i < m_ShakeData.Length; i++)
			{
				float value = 0.0f;
				switch (m_ShakeData[i].m_Type)
				{
					default:
					case eShakeType.None:
						value = 0.0f;
						break;

					case eShakeType.Round:
						// This alternates sides. For move count 1, 1/2*2-1 = -1, which gives
						// -radius. For count 2, 2-2 = 0, which gives +radius.
						value = m_ShakeData[i].m_Radius * ((m_MoveCount / 2 * 2 - m_MoveCount) * 2 + 1);
						break;

					case eShakeType.Random:
						if (m_IsAllShake)
						{
							// Returning here skips the tween, so the chain of steps stops until
							// RestartShake or Shake is called.
							if (m_Player == null) { return; }
							value = m_Player.GetShakeAllRandomParameter(i);
						}
						else if (m_IsThisCharaShake)
						{
							if (m_Player == null) { return; }
							value = m_Player.GetCharaRandomParameter(i);
						}
						else
						{
							// An independent shake picks a uniform offset in [-radius, radius].
							value = m_ShakeData[i].m_Radius * (UnityEngine.Random.value * 2.0f - 1.0f);
						}
						break;
				}

				if (i == 0)
				{
					pos.x = m_OrigPos.x + value;
				}
				else
				{
					pos.y = m_OrigPos.y + value;
				}
			}

			m_NeedMoveToNext = false;
			// The Vector3 converts to Vector2 here, dropping z, because only x and y are tweened.
			MoveToNextPosition(pos);
		}

		private void MoveToNextPosition(Vector2 pos)
		{
			if (!m_IsShake) { return; }

			iTween.Stop(m_GameObject, "move");
			Hashtable ht = new Hashtable();
			ht.Add("isLocal", true);
			ht.Add("x", pos.x);
			ht.Add("y", pos.y);
			ht.Add("time", m_Cycle);
			ht.Add("easeType", iTween.EaseType.linear);
			ht.Add("delay", 0.0001f);
			// The completion message goes to this object, so OnComplete below drives the next
			// step.
			ht.Add("oncomplete", "OnComplete");
			ht.Add("oncompletetarget", m_GameObject);
			iTween.MoveTo(m_GameObject, ht);
		}

		private void OnComplete()
		{
			m_NeedMoveToNext = true;

			// In the synchronised modes the next step is left to the player, and the flag set
			// above shows that this object's tween is done.
			if (m_IsAllShake)
			{
				if (m_Player == null) { return; }
				m_Player.MoveToNextPosition();
			}
			else if (m_IsThisCharaShake)
			{
				if (m_Player == null) { return; }
				m_Player.MoveToNextPositionChara();
			}
			else
			{
				MoveToNextPosition();
			}
		}

		private void ReturnToOrig()
		{
			iTween.Stop(m_GameObject, "move");
			Hashtable ht = new Hashtable();
			ht.Add("isLocal", true);
			ht.Add("x", m_OrigPos.x);
			ht.Add("y", m_OrigPos.y);
			ht.Add("time", m_Cycle);
			ht.Add("easeType", iTween.EaseType.easeInOutCubic);
			ht.Add("delay", 0.001f);
			iTween.MoveTo(m_GameObject, ht);
		}

		public eShakeType GetShakeTypeX()
		{
			return m_ShakeData[0].m_Type;
		}

		public eShakeType GetShakeTypeY()
		{
			return m_ShakeData[1].m_Type;
		}

		public float GetRadiusX()
		{
			return m_ShakeData[0].m_Radius;
		}

		public float GetRadiusY()
		{
			return m_ShakeData[1].m_Radius;
		}

		public bool IsNeedMoveToNext()
		{
			return m_NeedMoveToNext;
		}

		public void CancelSyncShakeAll()
		{
			m_IsAllShake = false;
		}

		public void StopShake()
		{
			m_IsShake = false;
			m_NeedMoveToNext = false;
			m_ShakeTimeCount = 0.0f;
			ReturnToOrig();
		}

		/// <summary>
		/// Captures the current local position as the rest point. Call it again after moving the
		/// object, or shakes will pull it back to the old spot.
		/// </summary>
		public void UpdateTransform()
		{
			m_GameObject = this.gameObject;
			m_Transform = this.transform;
			m_OrigPos = m_Transform.localPosition;
		}

		public enum eShakeType
		{
			None,
			Round,
			Random,
		}

		private struct ShakeData
		{
			public eShakeType m_Type;
			public float m_Radius;
		}
	}
}
