/*
 * Debug scene entry that runs a BattleSystem under the game-state base class. Start requests
 * STATE_MAIN, and ChangeState builds a BattleDebugState_Main for it. Update runs the base update
 * before the battle system's update, and LateUpdate forwards to the system's late update.
 * BattleDebugState is the shared base for this scene's states; its defaults do nothing and return
 * -1 from GetStateID and OnStateUpdate.
 */
using UnityEngine;

namespace Star
{
    public class BattleDebugMain : GameStateMain
    {
        /// <summary>本体基本制御</summary>
        public const int STATE_MAIN = 1;

        [SerializeField]
        private BattleSystem m_System;
        /// <summary>
        /// Exposed so states can reach the battle system through their owner.
        /// </summary>
        public BattleSystem System { get { return m_System; } }

        #region Monobehaviour function

        private void Start()
        {
            SetNextState(STATE_MAIN);
        }

        protected override void Update()
        {
            // The base update runs before SystemUpdate in each frame.
            base.Update();

            this.m_System.SystemUpdate();
        }

        private void LateUpdate()
        {
            this.m_System.SystemLateUpdate();
        }

        #endregion

        #region Create state

        public override GameStateBase ChangeState(int stateID)
        {
            // Only STATE_MAIN produces a state; any other ID returns null.
            switch (m_NextStateID)
            {
                case STATE_MAIN:
                    {
                        return new BattleDebugState_Main(this);
                    }
            }

            return null;
        }

        #endregion
    }

    /// <summary>
    /// BattleDebugモジュール内で使われるStateのベースクラス
    /// </summary>
    public class BattleDebugState : GameStateBase
    {
        /// <summary>
        /// このStateの所有者型付け済み
        /// </summary>
        protected BattleDebugMain m_Owner;

        public BattleDebugState(BattleDebugMain owner)
        {
            this.m_Owner = owner;
        }

        public override int GetStateID()
        {
            return -1;
        }

        public override void OnStateEnter()
        {
        }

        public override void OnStateExit()
        {
        }

        /// <summary>
        /// Drops the owner reference when the state is disposed.
        /// </summary>
        public override void OnDispose()
        {
            this.m_Owner = null;
        }

        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
        }

        public override int OnStateUpdate()
        {
            return -1;
        }
    }
}
