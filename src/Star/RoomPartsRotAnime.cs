/*
 * Turns a Transform's localRotation from m_BaseRot to m_TargetRot by spherical interpolation over
 * m_MaxTime, then snaps to the target and stops.
 */
using UnityEngine;

namespace Star
{
public class RoomPartsRotAnime : IRoomPartsAction
{
	private Transform	m_Target;
	private Quaternion	m_BaseRot;		//	初期
	private Quaternion	m_TargetRot;	//	最終値
	private float		m_Time;
	private float		m_MaxTime;

	public RoomPartsRotAnime( Transform ptrs, Quaternion fbaserot, Quaternion ftargetrot, float ftime )
	{
		m_Time = 0.0f;
		m_MaxTime = ftime;
		m_BaseRot = fbaserot;
		m_TargetRot = ftargetrot;
		m_Target = ptrs;
		m_Active = true;
	}

	public override bool PartsUpdate()
	{
		// After finishing, the method only returns false and no longer touches the Transform; a
		// zero m_MaxTime finishes on the first call.
		if ( m_Active ) {
			m_Time += Time.deltaTime;
			if ( m_Time >= m_MaxTime ) {
				m_Target.localRotation = m_TargetRot;
				m_Active = false;
			}
			else {
				float spos = m_Time / m_MaxTime;
				m_Target.localRotation = Quaternion.Slerp( m_BaseRot, m_TargetRot, spos );
			}
		}

		return m_Active;
	}
}
}
