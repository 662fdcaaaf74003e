/*
 * Eases localPosition from the start position to a target along a sine curve over ftime seconds,
 * then snaps to the target and clears m_Active. For example, with ftime 1, after 0.5 s the marker
 * is about 0.707 of the way there.
 */
using UnityEngine;

namespace Star
{
	//------------------------------------------------------
	// ポジションの補間
	//------------------------------------------------------
	public class TownPartsTweenPos : ITownPartsAction
	{
		Transform m_Marker;
		Vector3 m_Target;
		Vector3 m_Base;
		float m_Time;
		float m_MaxTime;

		/// <summary>
		/// コンストラクター ポジション補間のセット
		/// </summary>
		/// <param name="pself">Pself.</param>
		/// <param name="ftarget">Ftarget.</param>
		/// <param name="ftime">Ftime.</param>
		public TownPartsTweenPos(Transform pself, Vector3 ftarget, float ftime)
		{
			m_Active = true;
			m_Marker = pself;
			m_Time = 0.0f;
			m_MaxTime = ftime;
			m_Target = ftarget;
			// The base position is taken once, at construction.
			m_Base = pself.localPosition;
		}
		/// <summary>
		/// ターゲット変更
		/// </summary>
		/// <param name="ftarget">Ftarget.</param>
		/// <param name="ftime">Ftime.</param>
		public void ChangePos(Vector3 ftarget, float ftime)
		{
			// Resets the timer and the target but keeps the original m_Base and leaves m_Active
			// untouched. The new tween therefore runs from the first start position, not from the
			// current one.
			m_Time = 0.0f;
			m_MaxTime = ftime;
			m_Target = ftarget;
		}
		/// <summary>
		/// ポジションの補間更新
		/// </summary>
		public override bool PartsUpdate()
		{
			m_Time += Time.deltaTime;
			if(m_Time >= m_MaxTime ){
				m_Marker.localPosition = m_Target;
				m_Active = false;
			}
			if( m_Active ){
				float tmpmax = m_Time / m_MaxTime;
				m_Marker.localPosition = ((m_Target - m_Base) * ( Mathf.Sin(tmpmax*Mathf.PI*0.5f) ) + m_Base);
			}
			return m_Active;
		}
	}
}
