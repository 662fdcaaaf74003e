/*
 * Animates the town camera's zoom from a start size to a target size over a set duration, either
 * in a straight line or along a cubic Bezier curve through two control sizes. Each PartsUpdate
 * call adds the frame's delta time to the elapsed time and passes the interpolated size to
 * SetZoom. Once the duration is reached it sets the exact target size, clears m_Active and returns
 * false.
 */
using UnityEngine;

namespace Star
{
	public class TownCameraSize : ITownCameraKey
	{
		enum ePathType
		{
			Linear = 0,
			Bez,
		}

		private float m_BaseSize;
		private float m_TargetSize;
		private float m_Point1;
		private float m_Point2;
		private float m_Time;
		private float m_MaxTime;

		private ePathType m_LineType;
		
		public TownCameraSize( TownCamera ptarget, float fbasepos, float ftargetpos, float ftime ){
			m_LineType = ePathType.Linear;

			m_Time = 0.0f;
			m_MaxTime = ftime;

			m_BaseSize = fbasepos;
			m_TargetSize = ftargetpos;

			m_Camera = ptarget;
			m_Active = true;
		}

		public TownCameraSize( TownCamera ptarget, float fbasepos, float fpoint1, float fpoint2, float ftargetpos, float ftime ){
			m_LineType = ePathType.Bez;

			m_Time = 0.0f;
			m_MaxTime = ftime;

			m_BaseSize = fbasepos;
			m_TargetSize = ftargetpos;
			m_Point1 = fpoint1;
			m_Point2 = fpoint2;

			m_Camera = ptarget;
			m_Active = true;
		}
		
		public override bool PartsUpdate()
		{
			m_Time += UnityEngine.Time.deltaTime;
			// With a duration of zero or less, the first update takes this branch, so the division
			// below never runs with a zero duration.
			if( m_Time >= m_MaxTime ){
				m_Camera.SetZoom( m_TargetSize, true );
				m_Active = false;
			}else{
				//このパーセントの経過率で座標を算出
				float rate = m_Time/m_MaxTime;

				if( m_LineType == ePathType.Linear ){
					m_Camera.SetZoom( ((m_TargetSize-m_BaseSize)*rate+m_BaseSize), true );
				}else{
					// The four weights are the cubic Bernstein terms (1-t)^3, 3(1-t)^2 t, 3 t^2
					// (1-t) and t^3, and they always sum to 1. For example, at rate 0.5 they are
					// 0.125, 0.375, 0.375 and 0.125, so the midpoint leans equally on both control
					// sizes.
					float ftan;
					float ftan2;
					float ftan3;
					float ftan4;
					float fpathrate = 1.0f-rate;
					ftan2 = fpathrate*fpathrate;
					ftan4 = rate*rate;
					ftan = fpathrate*ftan2;
					ftan3 = rate*ftan4;
					ftan2 = ftan2*rate*3.0f;
					ftan4 = ftan4*fpathrate*3.0f;
					m_Camera.SetZoom(
						( ( m_BaseSize*ftan )+
						  ( m_Point1*ftan2 )+
						  ( m_Point2*ftan4 )+
						  ( m_TargetSize*ftan3 ) ),
						true );
				}
			}
			return m_Active;
		}
		
	}
}
