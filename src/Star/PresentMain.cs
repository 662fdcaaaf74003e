/*
 * Controls the present scene as a state machine. Start queues the init state, and ChangeState
 * builds the init, main or common final state from the queued ID. Destroy closes the low-order
 * background that the init state opened.
 */
using UnityEngine;

namespace Star
{
    /// <summary>
    /// プレゼントステートクラス.
    /// </summary>
    public class PresentMain : GameStateMain
    {
        public const int STATE_INIT = 0;            // 初期化
        public const int STATE_MAIN = 1;            // メインステート

        /// <summary>
        /// Start.
        /// </summary>
        void Start()
        {
            SetNextState(STATE_INIT);
        }

        /// <summary>
        /// Update.
        /// </summary>
        protected override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// 状態変更
        /// </summary>
        /// <returns>The change state.</returns>
        /// <param name="stateID">State identifier.</param>
        public override GameStateBase ChangeState(int stateID)
        {
            // Like the other scene controllers, the choice follows m_NextStateID; any unlisted ID
            // yields null.
            switch (m_NextStateID)
            {
                case STATE_INIT:
                    return new PresentState_Init(this);
                case STATE_MAIN:
                    return new PresentState_Main(this);
                case (int)eCommonState.Final:
                    return new CommonState_Final(this);
                default:
                    break;
            }
            return null;
        }

        public override void Destroy()
        {
            // Closes the low-order background layer that PresentState_Init opened.
            GameSystem.Inst.BackGroundManager.Close(Star.UI.BackGround.UIBackGroundManager.eBackGroundOrderID.Low);
        }

        public override bool IsCompleteDestroy()
        {
            // Destroy finishes synchronously, so nothing is waited on.
            return true;
        }
    }
}
