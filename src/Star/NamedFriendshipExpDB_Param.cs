/*
 * Serializable friendship row: m_ID is matched against a table ID, alongside the next-level exp
 * and per-stat corrections.
 */
using System;

namespace Star
{
	[Serializable]
	public struct NamedFriendshipExpDB_Param
	{
		public int m_ID;
		public int m_NextExp;
		public float m_CorrectHp;
		public float m_CorrectAtk;
		public float m_CorrectMgc;
		public float m_CorrectDef;
		public float m_CorrectMDef;
		public float m_CorrectSpd;
		public float m_CorrectLuck;
	}
}
