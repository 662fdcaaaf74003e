/*
 * Pulses a Transform's localScale from m_Base toward m_Target and back over m_MaxTime, then leaves
 * it at m_Base.
 */
using UnityEngine;

namespace Star
{
//	品物を拡大縮小させる
public class RoomPartsBoundScale : IRoomPartsAction
{
	//-------------------------------------------------------------------
	private Transform	m_Marker;	
	private Vector3		m_Target;
	private Vector3		m_Base;		//	最終状態サイズ
	private float		m_Time;
	private float		m_MaxTime;
	//-------------------------------------------------------------------

	//	コンストラクタ
	public RoomPartsBoundScale( Transform pself, Vector3 fbase, Vector3 ftarget, float ftime )
	{
		m_Active = true;
		m_Marker = pself;
		m_Time = 0.0f;
		m_MaxTime = ftime;
		m_Target = ftarget;
		m_Base = fbase;
	}

	//	アニメーション更新
	public override bool PartsUpdate()
	{
		m_Time += Time.deltaTime;
		// Once time runs out, the scale snaps to m_Base; with a zero m_MaxTime this happens on the
		// first call, before any division.
		if ( m_Time >= m_MaxTime ) {
			m_Marker.localScale = m_Base;
			m_Active = false;
		}
		if ( m_Active ) {
			float fpos = m_Time / m_MaxTime;
			// sin(pi * t / T) rises from 0 to 1 at half time and falls back to 0, so at t = T/2
			// the scale equals m_Target.
			Vector3 diff = (m_Target - m_Base) * Mathf.Sin( fpos * Mathf.PI );	//	0-1の遷移の方法
			m_Marker.localScale = diff + m_Base;
		}
		return m_Active;
	}
}
}
