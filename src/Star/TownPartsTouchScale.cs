/*
 * Scales a transform from base to target with a sine ease, then shrinks it back. Step 0 grows over
 * m_MaxTime and step 1 holds. Step 2 counts the same timer down, snaps to base at zero and clears
 * m_Active, which PartsUpdate returns. For example, at half the time the scale is base + sin(π/4)
 * ≈ 0.707 of (target − base).
 */
using UnityEngine;

namespace Star
{
	//------------------------------------------------------
	// スケールサイクル(タップ)
	//------------------------------------------------------
	public class TownPartsTouchScale : ITownPartsAction
	{
		Transform m_Marker;
		Vector3 m_Target;
		Vector3 m_Base;
		float m_Time;
		float m_MaxTime;
		/// <summary>
		/// Starts at 0, so a newly built action begins growing at once.
		/// </summary>
		int m_Step;

		/// <summary>
		/// コンストラクター スケールのサイクルセット
		/// </summary>
		/// <param name="pself">Pself.</param>
		/// <param name="fbase">対象.</param>
		/// <param name="ftarget">Ftarget.</param>
		/// <param name="ftime">Ftime.</param>
		public TownPartsTouchScale(Transform pself, Vector3 fbase, Vector3 ftarget, float ftime)
		{
			m_Active = true;
			m_Marker = pself;
			m_Time = 0.0f;
			m_MaxTime = ftime;
			m_Target = ftarget;
			m_Base = fbase;
		}
		/// <summary>
		/// 処理段階のセット
		/// </summary>
		public void SetStepIn()
		{
			m_Step = 0;
		}
		/// <summary>
		/// 下げる段階へ
		/// </summary>
		public void SetStepOut()
		{
			// The shrink phase counts down from the current m_Time, so calling this mid-grow
			// shrinks back from the scale reached so far.
			m_Step = 2;
		}
		/// <summary>
		/// スケールの補間更新
		/// </summary>
		public override bool PartsUpdate()
		{
			switch(m_Step){
			case 0:		// サイクルを足す
				m_Time += Time.deltaTime;
				if(m_Time >= m_MaxTime ){
					m_Marker.localScale = m_Target * 1.0f;
					m_Step++;
				}
				else{
					float tmpmax = m_Time / m_MaxTime;
					m_Marker.localScale = ((m_Target - m_Base) * ( Mathf.Sin(tmpmax*Mathf.PI*0.5f) ) + m_Base);
				}
				break;
			case 1:		// 保持
				break;
			case 2:		// サイクルを減らす
				m_Time -= Time.deltaTime;
				if( m_Time <= 0.0f )
				{
					m_Marker.localScale = m_Base * 1.0f;
					m_Step++;
					m_Active = false;
				}
				if( m_Active ){
					float tmpmax = m_Time / m_MaxTime;
					m_Marker.localScale = ((m_Target - m_Base) * ( Mathf.Sin(tmpmax*Mathf.PI*0.5f) ) + m_Base);
				}
				break;
			}

			return m_Active;
		}
	}
}
