/*
 * Holds the player's profile and currency values as plain fields, plus two small holders: a
 * stamina counter that regenerates over time while its Update runs each frame, and a point
 * counter. The IsShortOf checks compare a required amount with what is held.
 */
using System;
using UnityEngine;

namespace Star
{
	/// <summary>
	/// プレイヤー自身の情報 (WWWTypes.Player から).
	/// </summary>
	public class UserData
	{
		/// <summary>
		/// スタミナ. RemainSecMax 秒ごとに1回復し、上限で止まる.
		/// </summary>
		public class StaminaParam
		{
			/// <summary>
			/// Current stamina. It can exceed m_ValueMax when set without the limit.
			/// </summary>
			private long m_Value;
			private long m_ValueMax;
			/// <summary>
			/// Seconds left until the next point. m_RemainSecMax is the full interval for each
			/// point.
			/// </summary>
			private float m_RemainSec;
			private int m_RemainSecMax;

			public int GetValue()
			{
				return (int)m_Value;
			}

			public int GetValueMax()
			{
				return (int)m_ValueMax;
			}

			public bool IsFull()
			{
				return m_Value >= m_ValueMax;
			}

			// isLimit なら上限で切る. サーバの値はそのまま受ける (上限越えもある).
			public void SetValue(long value, bool isLimit)
			{
				// With value 120, max 100 and isLimit true this stores 100; with isLimit false it
				// stores 120.
				m_Value = isLimit ? Math.Min(value, m_ValueMax) : value;
			}

			public void SetValueMax(long valueMax)
			{
				m_ValueMax = valueMax;
			}

			public void SetRemainSec(int sec)
			{
				m_RemainSec = sec;
			}

			public void SetRemainSecMax(int sec)
			{
				m_RemainSecMax = sec;
			}

			public TimeSpan GetTimeToCompleteRecovery()
			{
				if (IsFull())
				{
					return TimeSpan.Zero;
				}
				// The running countdown covers the next point and each further missing point takes
				// a full interval: value 8, max 10, 30 s left and a 300 s interval give 30 + 1 ×
				// 300 = 330 s.
				double sec = m_RemainSec + (double)(m_ValueMax - m_Value - 1) * m_RemainSecMax;
				return TimeSpan.FromSeconds(sec);
			}

			public void Update()
			{
				// Skipping a non-positive interval keeps the loop below from spinning forever,
				// since adding 0 would never lift m_RemainSec above 0.
				if (IsFull() || m_RemainSecMax <= 0)
				{
					return;
				}
				m_RemainSec -= Time.deltaTime;
				// Loops so that one long frame can grant several points, carrying the leftover
				// time into the next countdown.
				while (m_RemainSec <= 0f && !IsFull())
				{
					m_Value++;
					m_RemainSec += m_RemainSecMax;
				}
				if (IsFull())
				{
					// If the value later drops without SetRemainSec being called, the next Update
					// finds m_RemainSec at or below 0 and adds a point at once.
					m_RemainSec = 0f;
				}
			}
		}

		/// <summary>
		/// きららポイント.
		/// </summary>
		public class KRRPointParam
		{
			private long m_Point;

			public long GetPoint()
			{
				return m_Point;
			}

			public void SetPoint(long point)
			{
				m_Point = point;
			}
		}

		public long ID;
		public string Name;
		public string Comment;
		public string MyCode;
		public int Lv;
		public long Exp;
		public long Gold;
		public long UnlimitedGem;
		public long LimitedGem;
		public eAgeType Age;
		public int LoginDays;
		public int ContinuousDays;
		public int WeaponLimit;
		public int WeaponLimitCount;
		public int FacilityLimit;
		public int FacilityLimitCount;
		public int RoomObjectLimit;
		public int RoomObjectLimitCount;
		public int SupportLimit;
		public int PartyCost;
		public StaminaParam Stamina = new StaminaParam();
		public KRRPointParam KRRPoint = new KRRPointParam();

		// 無償 + 有償.
		public long Gem
		{
			get
			{
				return UnlimitedGem + LimitedGem;
			}
		}

		public bool IsShortOfGold(long amount)
		{
			return Gold < amount;
		}

		public bool IsShortOfGem(long amount)
		{
			return Gem < amount;
		}

		public bool IsShortOfKP(long amount)
		{
			return KRRPoint.GetPoint() < amount;
		}
	}
}
