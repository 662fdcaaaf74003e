/*
 * Base for the movie-playback states. It holds the owning MoviePlayMain and a pending next-state
 * ID, and every override here is empty or returns Invalid.
 */
using UnityEngine;
using Star.UI.Global;

namespace Star
{
    // MoviePlayの各ステート
    public class MoviePlayState : GameStateBase
    {
        protected MoviePlayMain m_Owner = null;
        /// <summary>
        /// Starts as Invalid; a subclass sets it and returns it when it wants to move to another
        /// state.
        /// </summary>
        protected int m_NextState = (int)eStateID.Invalid;

        public MoviePlayState(MoviePlayMain owner)
        {
            m_Owner = owner;
        }

        public override int GetStateID()
        {
            return (int)eStateID.Invalid;
        }

        public override void OnStateEnter()
        {
        }


        public override void OnStateExit()
        {
        }

        public override void OnDispose()
        {
        }

        public override int OnStateUpdate()
        {
            // Invalid is what the states return while they have not finished.
            return (int)eStateID.Invalid;
        }

        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
        }
    }
}
