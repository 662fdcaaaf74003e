/*
 * Runs a fixed pool of particles each frame. While active, it adds up a fractional emission count
 * and calls Shot once per whole unit. It then ages every live particle and moves it by simple
 * Euler steps under that particle's own gravity. Shot reuses the first free slot, so emissions are
 * dropped while the pool is full. Kill stops emission and clears the pool at once. isAlive stays
 * true while emission or any particle continues, and the pool exists only after Init.
 */
using UnityEngine;

namespace Galvitia
{
	/**
	 * @class GalvitiaParticleEmitter
	 * @brief パーティクルエミッター: 有効な間は一定の割合で放出し、各粒子を寿命まで動かす
	 */
	public class GalvitiaParticleEmitter : EffectComponentBase
	{
		[SerializeField] private int m_ParticleMax = 32;					///< 同時に存在できる粒子数
		[SerializeField] private float m_EmitPerSec = 10.0f;				///< 1秒あたりの放出数
		[SerializeField] private float m_LifeSec = 1.0f;					///< 粒子の寿命(秒)
		[SerializeField] private Vector3 m_Velocity = Vector3.up;			///< 放出時の速度
		[SerializeField] private Vector3 m_GravityForce = Vector3.zero;		///< 重力加速度

		private ParticleUnit[] m_Particles;
		/// <summary>
		/// Carries the fractional remainder of emissions from frame to frame.
		/// </summary>
		private float m_EmitWork;
		private int m_SortingOrder;

		public override bool isAlive
		{
			get
			{
				if (m_isActive)
				{
					return true;
				}
				for (int i = 0; i < m_Particles.Length; i++)
				{
					if (m_Particles[i].m_activeFlg)
					{
						return true;
					}
				}
				return false;
			}
		}

		protected override void Init()
		{
			base.Init();
			// Pool size is fixed here from m_ParticleMax; changing the field later does not resize
			// the pool.
			m_Particles = new ParticleUnit[m_ParticleMax];
			for (int i = 0; i < m_Particles.Length; i++)
			{
				m_Particles[i] = new ParticleUnit();
			}
		}

		void Update()
		{
			float dt = Time.deltaTime;
			if (m_isActive)
			{
				// Example: 10 per second with a 0.25 s frame adds 2.5, so two particles fire and
				// 0.5 carries over.
				m_EmitWork += m_EmitPerSec * dt;
				while (m_EmitWork >= 1.0f)
				{
					Shot();
					m_EmitWork -= 1.0f;
				}
			}
			for (int i = 0; i < m_Particles.Length; i++)
			{
				ParticleUnit p = m_Particles[i];
				if (!p.m_activeFlg)
				{
					continue;
				}
				// Life is tracked as a fraction from 0 to 1. A zero or negative lifetime ends a
				// particle in the same Update that emitted it.
				p.m_lifeSpanRate += (m_LifeSec > 0.0f) ? dt / m_LifeSec : 1.0f;
				if (p.m_lifeSpanRate >= 1.0f)
				{
					p.m_activeFlg = false;
					continue;
				}
				// Velocity is updated before position, so gravity affects this frame's move.
				p.m_velocity += p.m_gravityForce * dt;
				p.m_pos += p.m_velocity * dt;
			}
		}

		/**
		 * @brief 1粒放出(空きが無ければ false)
		 */
		public override bool Shot()
		{
			for (int i = 0; i < m_Particles.Length; i++)
			{
				ParticleUnit p = m_Particles[i];
				if (p.m_activeFlg)
				{
					continue;
				}
				p.m_activeFlg = true;
				// Spawn position and direction are taken from the transform at emission, so later
				// moves of the emitter don't carry live particles.
				p.m_birthPos = transform.position;
				p.m_pos = p.m_birthPos;
				p.m_velocity = transform.rotation * m_Velocity;
				p.m_gravityForce = m_GravityForce;
				p.m_lifeSpanRate = 0.0f;
				p.m_color = Color.white;
				p.m_scale = 1.0f;
				return true;
			}
			return false;
		}

		/**
		 * @brief 放出を止め、全粒子を消す
		 */
		public override bool Kill()
		{
			m_isActive = false;
			m_EmitWork = 0.0f;
			for (int i = 0; i < m_Particles.Length; i++)
			{
				m_Particles[i].m_activeFlg = false;
			}
			return true;
		}

		public void SetLayer(int layer)
		{
			gameObject.layer = layer;
		}

		public void SetSortingOrder(int sortingOrder)
		{
			m_SortingOrder = sortingOrder;
			foreach (EffectRenderer renderer in GetComponentsInChildren<EffectRenderer>(true))
			{
				renderer.SetSortingOrder(sortingOrder);
			}
		}
	}
}
