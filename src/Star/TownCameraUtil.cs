/*
 * Tracks a two-finger pinch from Unity touch input and reports changes to it through a
 * TownPinchState that the caller passes in on every call. UpdatePinch starts a pinch when exactly
 * two touches appear and records their distance and midpoint. While the pinch lasts, PinchRatio is
 * the current distance divided by the starting distance. When the touch count is no longer two,
 * the pinch ends and the ratio is reported as -1. m_Event is cleared on each call and is set only
 * when a pinch starts, when its ratio changes or when it ends.
 */
using UnityEngine;

namespace Star
{

	public class TownPinchState
	{
		public bool m_Event;
		public bool IsPinching;
		public float PinchRatio;
	}
	
	public class TownPinchEvent
	{
		public float InitialPinchDist { get; set; }

		public bool IsPinching { get; set; }

		public Vector2 FocusedPos { get; set; }

		public float PinchRatio { get; set; }

		private float m_CurrentPinchDist;
		private float m_OldPinchRatio;
		
		public TownPinchEvent(){
		}

		public void UpdatePinch( TownPinchState pstate )
		{
			pstate.m_Event = false;
			if (Input.touchCount == 2)
			{
				if (!IsPinching)
				{
					InitialPinchDist = CalcPinchDist();
					m_CurrentPinchDist = InitialPinchDist;
					PinchRatio = 1.0f;
					FocusedPos = CalcFocusPos();
					IsPinching = true;
					pstate.m_Event = true;
					pstate.IsPinching = IsPinching;
					pstate.PinchRatio = PinchRatio;
				}
				else
				{
					m_OldPinchRatio = PinchRatio;
					m_CurrentPinchDist = CalcPinchDist();
					// For example, a pinch that starts 200 pixels apart and is now 300 pixels
					// apart gives a ratio of 1.5.
					PinchRatio = m_CurrentPinchDist / InitialPinchDist;
					if( m_OldPinchRatio != PinchRatio ){
						pstate.m_Event = true;
						pstate.IsPinching = IsPinching;
						pstate.PinchRatio = PinchRatio;
					}
				}
			}
			else if (IsPinching)
			{
				m_CurrentPinchDist = 1.0f;
				InitialPinchDist = 1.0f;
				// The -1 ratio tells the receiver of pstate that the pinch has ended, not that it
				// has a real scale.
				PinchRatio = -1.0f;
				IsPinching = false;
				pstate.m_Event = true;
				pstate.IsPinching = IsPinching;
				pstate.PinchRatio = PinchRatio;
			}
		}

		private Vector2 CalcFocusPos()
		{
			Vector2 focusPos;
			if (Input.touchCount == 2)
			{
				Vector2 pos0 = Input.touches[0].position;
				Vector2 pos1 = Input.touches[1].position;
				focusPos = (pos0 + pos1) * 0.5f;
			}
			else
			{
				// UpdatePinch only calls this with two touches, so the mouse fallback is reached
				// only when it is called from elsewhere.
				focusPos = Input.mousePosition;
			}

			return focusPos;
		}

		private float CalcPinchDist()
		{
			if (Input.touchCount == 2)
			{
				Vector2 pos0 = Input.touches[0].position;
				Vector2 pos1 = Input.touches[1].position;
				return (pos0-pos1).magnitude;
				
			}
			return 0.0f;
		}
	}

}
