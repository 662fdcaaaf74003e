/*
 * Base for the present-screen states. It stores the owning PresentMain and a pending next-state
 * ID, and all overrides here are empty or return Invalid.
 */
using UnityEngine;
using Star.UI.Global;

namespace Star
{
    public class PresentState : GameStateBase
    {
        protected PresentMain m_Owner = null;
        /// <summary>
        /// Subclasses set this and return it when they leave; Invalid means no transition.
        /// </summary>
        protected int m_NextState = (int)eStateID.Invalid;

        public PresentState(PresentMain owner)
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
            return (int)eStateID.Invalid;
        }

        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
        }
    }
}
