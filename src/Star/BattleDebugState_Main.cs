/*
 * The single state of the battle debug scene; it advances from First to Main, reports STATE_MAIN
 * as its ID and returns -1 from every update.
 */
using UnityEngine;

namespace Star
{
    /// <summary>
    /// Waits for GameSystem, starts the battle system, then watches the battle until it finishes;
    /// it never requests a state change.
    /// </summary>
    public class BattleDebugState_Main : BattleDebugState
    {
        /// <summary>
        /// None is both the value before OnStateEnter and the value after the battle finishes, and
        /// in None the update does nothing.
        /// </summary>
        private enum eStep
        {
            None = -1,

            First = 0,

            Main,
        }

        private eStep m_Step = eStep.None;

        public BattleDebugState_Main(BattleDebugMain owner)
            : base(owner)
        { }

        #region State

        public override int GetStateID()
        {
            return (int)BattleDebugMain.STATE_MAIN;
        }

        public override void OnStateEnter()
        {
            this.m_Step = eStep.First;
        }

        public override void OnStateExit()
        {
        }

        public override int OnStateUpdate()
        {
            switch (this.m_Step)
            {
                case eStep.First:
                    {
                        // Retried on every update until GameSystem exists and is available;
                        // SystemAwake is then called once per entry, as the step moves to Main.
                        if (SingletonMonoBehaviour<GameSystem>.Inst == null || SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable() == false)
                            break;

                        m_Owner.System.SystemAwake();
                        this.m_Step = eStep.Main;
                    }
                    break;

                case eStep.Main:
                    {
                        if(m_Owner.System.IsBattleFinished() == true)
                        {
                            m_Step = eStep.None;
                        }
                    }
                    break;
            }

            return -1;
        }

        #endregion

    }
}
