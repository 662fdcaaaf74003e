/*
 * Moves one looping effect along a straight, parabolic or penetrating path and reports each
 * arrival to subscribers. The constructor spawns the effect, then one of the Move methods builds a
 * movement on the effect's transform and starts it. Update must be called every frame to advance
 * that movement. Each arrival raises OnArrival with the callback key, the arrival point and the
 * target at the same index, and when the movement ends the effect is returned to the cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	// 飛翔体エフェクト. エフェクトを移動させ、到着ごとに OnArrival を呼ぶ.
	public class SkillActionProjectile
	{
		/// <summary>
		/// Raised once per arrival; if nothing is subscribed, the arrival is simply dropped and
		/// never queued.
		/// </summary>
		public event Action<string, Vector3, CharacterHandler> OnArrival;

		private string m_CallbackKey;
		private EffectHandler m_EffectHndl;
		private SkillActionMovementBase m_Movement;
		// 貫通弾では到着順に対応するターゲット.
		private List<CharacterHandler> m_TargetCharaHndls;

		public SkillActionMovementBase Movement { get { return m_Movement; } }

		public SkillActionProjectile(string callbackKey, string effectID, int sortingOrder, Transform parent, List<CharacterHandler> targetCharaHndls)
		{
			m_CallbackKey = callbackKey;
			m_TargetCharaHndls = targetCharaHndls;
			Quaternion rot = Quaternion.identity;
			// When the main camera looks toward positive z, the effect is turned 180 degrees about
			// Y; otherwise it keeps the identity rotation.
			if (Camera.main != null && Camera.main.transform.forward.z > 0f)
			{
				rot = Quaternion.Euler(0f, 180f, 0f);
			}
			m_EffectHndl = EffectManager.Inst.PlayUnManaged(effectID, Vector3.zero, rot, parent, false, WrapMode.Loop, sortingOrder, 1f, true);
		}

		public void MoveStraight(bool isLocalPos, Vector3 startPos, Vector3 targetPos, float speed)
		{
			// Replaces any earlier movement. Call it before Destroy, because it reads the effect's
			// transform.
			m_Movement = new SkillActionMovementStraight(m_EffectHndl.CacheTransform, isLocalPos, startPos, targetPos, speed);
			m_Movement.Play();
		}

		public void MoveParabola(bool isLocalPos, Vector3 startPos, Vector3 targetPos, float arrivalSec, float gravityAccel)
		{
			m_Movement = new SkillActionMovementParabola(m_EffectHndl.CacheTransform, isLocalPos, startPos, targetPos, arrivalSec, gravityAccel);
			m_Movement.Play();
		}

		public void MovePenetrate(bool isLocalPos, Vector3 startPos, List<Vector3> targetPosList, float speed, float delaySec, float aliveSec)
		{
			m_Movement = new SkillActionMovementPenetrate(m_EffectHndl.CacheTransform, isLocalPos, startPos, targetPosList, speed, delaySec, aliveSec);
			m_Movement.Play();
		}

		public void Update()
		{
			if (m_Movement == null || !m_Movement.IsMoving)
			{
				return;
			}
			int arrivalIndex;
			Vector3 arrivalPos;
			// A non-negative arrivalIndex marks an arrival on this frame; the returned flag tells
			// whether the movement goes on.
			bool isMoving = m_Movement.Update(out arrivalIndex, out arrivalPos);
			if (arrivalIndex >= 0 && OnArrival != null)
			{
				CharacterHandler target = null;
				// The target stays null when no list was given or the index runs past it, e.g.
				// index 2 with only two targets.
				if (m_TargetCharaHndls != null && arrivalIndex < m_TargetCharaHndls.Count)
				{
					target = m_TargetCharaHndls[arrivalIndex];
				}
				OnArrival(m_CallbackKey, arrivalPos, target);
			}
			if (!isMoving)
			{
				// Runs after the final arrival of the frame has been delivered, so the last
				// callback still sees a live effect.
				Destroy();
			}
		}

		public void Destroy()
		{
			// The null check makes repeated calls harmless.
			if (m_EffectHndl != null)
			{
				EffectManager.Inst.DestroyToCache(m_EffectHndl);
				m_EffectHndl = null;
			}
		}
	}
}
