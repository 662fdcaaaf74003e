/*
 * Makes a target Transform follow a base Transform each frame through PartsUpdate, in one of three
 * modes held in m_CalcType. Mode 0 keeps the target at the base position plus m_OffsetTarget. Mode
 * 1, set by SetOffsetAnime, blends that offset from m_OffsetBase to m_OffsetTarget over m_MaxTime
 * and then falls back to mode 0. Mode 2, set by ReverseOffsetAnime, moves the target from its
 * current followed point back to m_BackPos and ends the action.
 */
using UnityEngine;

namespace Star
{
//	2つのTransformの位置にするクラスです。追尾系の動きになればいいなと思います。
public class RoomPartsBind : IRoomPartsAction
{
	public Transform	m_Target;				//	位置を変えたいゲームオブジェクト
	public Transform	m_Base;					//	参考になるゲームオブジェクト
	public Vector3		m_OffsetBase;			//	モードが変更したときのアニメで使用
	public Vector3		m_OffsetTarget;			//	位置補正
	/// <summary>
	/// Captured from the target's position at construction; the target returns here when mode 2
	/// ends and is held here while the action is inactive.
	/// </summary>
	public Vector3		m_BackPos;				//	扉が閉まったときの位置情報をいれておきます
	public float		m_Time;					//	アニメ時にポジションを変える場合使用
	public float		m_MaxTime;				//	最大時間

	public byte			m_CalcType;
	public Vector3		m_OffsetRot;			//	回転値偏差
	public Vector3		m_MarkRot;				//	軸回転値大きさ
	public bool			m_RotCalc;

	//-----------------------------------------------------
	//	コンストラクタ
	public RoomPartsBind( Transform pbase, Transform ptarget, bool freverse )
	{
		m_Target = ptarget;
		m_Base = pbase;
		m_Type = eRoomPartsAction.Bind;
		if ( freverse ) {
			m_Target.localScale = new Vector3( -1.0f, 1.0f, 1.0f );
		}
		else {
			m_Target.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		}
		m_OffsetBase = new Vector3( 0.0f, 0.0f, -0.1f );
		m_OffsetTarget = new Vector3( 0.0f, 0.0f, -0.1f );
		m_Time = 1.0f;
		m_MaxTime = 1.0f;
		m_BackPos = m_Target.position;
		m_Active = true;
		m_CalcType = 0;
		m_OffsetRot = Vector3.zero;
	}
	public RoomPartsBind( Transform pbase, Transform ptarget )
	{
		m_Target = ptarget;
		m_Base = pbase;
		m_Type = eRoomPartsAction.Bind;
		m_OffsetBase = new Vector3( 0.0f, 0.0f, -0.1f );
		m_OffsetTarget = new Vector3( 0.0f, 0.0f, -0.1f );
		m_Time = 1.0f;
		m_MaxTime = 1.0f;
		m_Active = true;
		m_CalcType = 0;
		m_BackPos = m_Target.position;
	}
	//	アニメーションセットアップ
	//		foffsetbase :	アニメ開始位置（base目線での）
	//		foffsettarget :	アニメ終了位置（base目線での）
	//		ftime :			最大時間
	public void SetOffsetAnime( Vector3 foffsetbase, Vector3 foffsettarget, float ftime )
	{
		m_OffsetBase = foffsetbase;
		m_OffsetTarget = foffsettarget;
		m_Time = 0;
		m_MaxTime = ftime;
		m_CalcType = 1;
		if ( m_MaxTime == 0 ) {
			m_CalcType = 0;
		}
	}
	//	アニメーション設定（位置計算にm_OffsetTargetを使用します。baseに加算される）
	public void ReverseOffsetAnime( float ftime )
	{
		// Freezes the world point the target currently follows into m_OffsetTarget, which from
		// here on is an absolute position, not an offset.
		m_OffsetTarget = m_Base.position + m_OffsetTarget;			//	ターゲットポジションの最終値の偏差を作成
		m_Time = 0;
		m_MaxTime = ftime;
		m_CalcType = 2;
	}

	//	解放されていない回転処理がある
	public void SetRotationOffset( Quaternion frot )
	{
		m_OffsetRot = frot.eulerAngles;
		m_MarkRot = m_Target.rotation.eulerAngles;
		m_RotCalc = true;
	}

	public override bool PartsUpdate()
	{
		if ( m_Active ) {
			switch( m_CalcType )
			{
			case 0 :
				m_Target.position = m_Base.position + m_OffsetTarget;
				break;
			case 1 :
				m_Time += Time.deltaTime;
				if ( m_Time >= m_MaxTime ) {
					m_Time = m_MaxTime;
					m_CalcType = 0;
				}
				// Example: m_OffsetBase (0,0,0), m_OffsetTarget (0,2,0) and half of m_MaxTime gone
				// give spos 0.5, which puts the target at base + (0,1,0).
				float spos = m_Time / m_MaxTime;
				m_Target.position = m_Base.position + (m_OffsetTarget - m_OffsetBase) * spos + m_OffsetBase;
				break;
			case 2 :
				m_Time += Time.deltaTime;
				if ( m_Time >= m_MaxTime ) {
					m_Time = m_MaxTime;
					m_CalcType = 0;
					m_Active = false;
					m_Target.position = m_BackPos;
				}
				else {
					float fpos = m_Time / m_MaxTime;
					// Lerps from the frozen point at spos 0 toward m_BackPos at spos 1.
					m_Target.position = (m_BackPos - m_OffsetTarget) * fpos + m_OffsetTarget;
				}
				break;
			}

			if ( m_RotCalc ) {
				//	現在の動きボーンの角度度、元の角度から減算した差を算出して、現在修正して回転させようとしているオブジェクトの角度変化として出力させる
				Vector3 stest = (m_Base.rotation.eulerAngles - m_OffsetRot) + m_MarkRot;
				m_Target.rotation = Quaternion.Euler( stest );
			}
		}
		else {
			// An inactive bind pins the target to m_BackPos on every call.
			m_Target.position = m_BackPos;
		}

		return m_Active;
	}
}
}
