/*
 * Moves a Transform from a start position to an end position over m_MaxTime as PartsUpdate runs
 * each frame. The path is a straight line in world space, a cubic Bezier curve through two control
 * points, or a straight line in local space. Each path snaps to m_TargetPos and returns false once
 * time reaches m_MaxTime.
 */
using UnityEngine;

namespace Star
{
public class RoomPartsMove : IRoomPartsAction
{
	public enum ePathType
	{
		Linear = 0,
		Bez,
		LocalLinear
	}

	private Transform	m_Target;
	private Vector3		m_BasePos;		//	初期
	private Vector3		m_TargetPos;	//	最終値
	private Vector3		m_Point1;		//	ベジェ曲線制御1
	private Vector3		m_Point2;		//	ベジェ曲線制御2
	private float		m_Time;
	private float		m_MaxTime;

	private ePathType	m_LineType;

	//	直線移動
	public RoomPartsMove( Transform ptrs, Vector3 fbasepos, Vector3 ftargetpos, float ftime, ePathType ftype = ePathType.Linear )
	{
		m_LineType = ftype;
		m_Time = 0.0f;
		m_MaxTime = ftime;
		m_BasePos = fbasepos;
		m_TargetPos = ftargetpos;
		m_Target = ptrs;
		m_Active = true;
	}
	//	ベジェ曲線
	public RoomPartsMove( Transform ptrs, Vector3 fbasepos, Vector3 fpoint1, Vector3 fpoint2, Vector3 ftargetpos, float ftime )
	{
		m_LineType = ePathType.Bez;
		m_Time = 0.0f;
		m_MaxTime = ftime;
		m_BasePos = fbasepos;
		m_TargetPos = ftargetpos;
		m_Point1 = fpoint1;
		m_Point2 = fpoint2;
		m_Target = ptrs;
		m_Active = true;
	}

	public override bool PartsUpdate()
	{
		// Time advances before the position is set, so even the first call moves past m_BasePos.
		m_Time += Time.deltaTime;
		float spos;
		switch( m_LineType )
		{
		case ePathType.Linear :
			if ( m_Time >= m_MaxTime ) {
				m_Target.position = m_TargetPos;
				m_Active = false;
			}
			else {
				spos = m_Time / m_MaxTime;
				m_Target.position = (m_TargetPos - m_BasePos) * spos + m_BasePos;
			}
			break;
		case ePathType.Bez :
			if ( m_Time >= m_MaxTime ) {
				m_Target.position = m_TargetPos;
				m_Active = false;
			}
			else {
				spos = m_Time / m_MaxTime;
				float p0,p1,p2,p3;
				float om = (1.0f - spos);
				p1 = om * om;//om*om;
				p2 = spos * spos;//t*t;
				p0 = om * p1;//om*om*om;
				p3 = spos * p2;//t*t*t;
				// The weights end up as the cubic Bernstein terms (1-t)^3, 3t(1-t)^2, 3t^2(1-t)
				// and t^3; at t 0.5 they are 0.125, 0.375, 0.375 and 0.125, summing to 1.
				p1 = p1 * spos * 3.0f;
				p2 = p2 * om * 3.0f;
				m_Target.position = (m_BasePos * p0) + (m_Point1 * p1) + (m_Point2 * p2) + (m_TargetPos * p3);
			}
			break;
		// Same as Linear but on localPosition, so both points are relative to the parent.
		case ePathType.LocalLinear :
			if ( m_Time >= m_MaxTime ) {
				m_Target.localPosition = m_TargetPos;
				m_Active = false;
			}
			else {
				spos = m_Time / m_MaxTime;
				m_Target.localPosition = (m_TargetPos - m_BasePos) * spos + m_BasePos;
			}
			break;
		}

		return m_Active;
	}
}
}
