/*
 * Holds seven status values, for HP, attack, magic, defense, magic defense, speed and luck, as
 * plain floats that start at 0. The existing comment marks them as status before level correction.
 * Each property reads and writes its field directly with no checks, so any float value, including
 * a negative one, is stored as given. Nothing in the class combines the values or applies them to
 * a character.
 */
using UnityEngine;

namespace Star
{ 
    public class BattleLeaderSkill
    {
		// ==================================================================================================================================
		// public 定数(const)宣言

		// ==================================================================================================================================
		// public static class

		// ==================================================================================================================================
		// const define 

		// ==================================================================================================================================
		// public 変数宣言

		// ==================================================================================================================================
		// SerializeField 変数宣言

		// ==================================================================================================================================
		// private 変数宣言

		// レベル補正前のステータス
		private float m_StatusHp = 0;
        /// <summary>
        /// Every field starts at 0, so a status nobody sets adds nothing when it is used.
        /// </summary>
        private float m_StatusAtk = 0;
        private float m_StatusMgc = 0;
        private float m_StatusDef = 0;
		private float m_StatusMDef = 0;
        private float m_StatusSpd = 0;
        private float m_StatusLuck = 0;

		/// <summary>
		/// No range check is made, and a negative value is stored as given.
		/// </summary>
		public float StatusHp { get { return m_StatusHp; } set { m_StatusHp = value; } }
		public float StatusAtk { get { return m_StatusAtk; } set { m_StatusAtk = value; } }
		public float StatusMgc { get { return m_StatusMgc; } set { m_StatusMgc = value; } }
		public float StatusDef { get { return m_StatusDef; } set { m_StatusDef = value; } }
		public float StatusMDef { get { return m_StatusMDef; } set { m_StatusMDef = value; } }
		public float StatusSpd { get { return m_StatusSpd; } set { m_StatusSpd = value; } }
		public float StatusLuck { get { return m_StatusLuck; } set { m_StatusLuck = value; } }
	}
}
