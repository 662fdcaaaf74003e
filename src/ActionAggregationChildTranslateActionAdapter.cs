/*
 * Animates a UI element through a list of keyframes. On each play, m_ParamList is copied into
 * m_FixedParamList with each value shifted by up to half its random range. Update then walks
 * segment by segment in 30-per-second frame time, interpolating position, Z rotation, scale and
 * CanvasGroup alpha linearly between neighbouring keyframes. Reaching the end of the list applies
 * the last keyframe and finishes. Skip jumps to the last keyframe, and recovery returns to the
 * first. Index 0 is always read, so at least one keyframe is needed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パラメータより変化を行うアクションを動かせるアダプタークラス。
/// </summary>
[System.Serializable]
[RequireComponent( typeof( CanvasGroup ) )]
[AddComponentMenu("ActionAggregation/ChildChildTranslate")]
public class ActionAggregationChildTranslateActionAdapter : ActionAggregationChildActionAdapter
{
	/// <summary>
	/// Keyframe frames are divided by this, so frame 45 is 1.5 seconds into playback.
	/// </summary>
	private const float FPS = 30.0f;
	[System.Serializable]
	public class Param
	{
		/// <summary>
		/// Each value gets a uniform offset in the range minus half to plus half of its Rand field.
		/// For example, m_Frame 30 with m_FrameRand 10 lands between 25 and 35.
		/// </summary>
		public float m_Frame;
		public float m_FrameRand = 0.0f;
		public Vector2 m_Position = Vector2.zero;
		public Vector2 m_PositionRand = Vector2.zero;
		public float m_Rotate = 0.0f;
		public float m_RotateRand = 0.0f;
		public Vector3 m_Scale = Vector3.one;
		public Vector3 m_ScaleRand = Vector3.zero;
		public float m_Alpha = 1.0f;
		public float m_AlphaRand = 0.0f;
	}
	public List<Param> m_ParamList;

	/// <summary>
	/// Entries are created once and overwritten by later plays.
	/// </summary>
	List<Param> m_FixedParamList = new List<Param>();
	/// <summary>
	/// Index of the keyframe the current segment ends at. The segment runs from m_Current-1 to
	/// m_Current.
	/// </summary>
	int m_Current;
	/// <summary>
	/// Seconds since play started. It is advanced after the values are applied, so the first Update
	/// shows time 0.
	/// </summary>
	float m_Time;

	GameObject m_GameObject;
	RectTransform m_RectTransform;
	CanvasGroup m_CanvasGroup;

	/// <summary>
	/// 更新処理。
	/// </summary>
	public override void Update()
	{
		// 継承先で終了状態を無効にしている場合は処理をしない
		if( this.GetState() == eActionAggregationState.Play )
		{
			// If the loop ends because every segment has passed, t stays 1.
			float t = 1.0f;
			while( m_Current < m_FixedParamList.Count )
			{
				float s = m_FixedParamList[m_Current - 1].m_Frame/FPS;
				float e = m_FixedParamList[m_Current].m_Frame/FPS;
				// Example: keyframes at frames 0 and 30 give s 0 and e 1, so m_Time 0.5 gives t
				// 0.5, halfway.
				t = (m_Time-s)/(e-s);
				// A passed segment clamps t and moves on, so one long frame can cross several
				// segments in a single Update.
				if( t >= 1.0f ){
					t = 1.0f;
				} else {
					break;
				}
				
				m_Current++;
			}

			// 最後まで遷移したら終了とみなす.
			if( m_Current >= m_FixedParamList.Count )
			{
				// Passing Count makes ApplyParam use the last keyframe for both ends, so its
				// values are applied exactly.
				this.ApplyParam( m_FixedParamList.Count, 0.0f );
				this.SetState( eActionAggregationState.Finish );
			} else
			{
				this.ApplyParam( m_Current, t );
			}

			m_Time += Time.deltaTime;
		}
	}

	/// <summary>
	/// Interpolates between keyframes idx-1 and idx, so idx must be at least 1. When idx equals
	/// Count, keyframe idx-1 is used for both ends.
	/// </summary>
	void ApplyParam( int idx, float t )
	{
		var paramA = m_FixedParamList[idx-1];
		Param paramB = null;
		if( m_FixedParamList.Count > idx )
		{
			paramB = m_FixedParamList[idx];
		} else
		{
			paramB = paramA;
		}

		this.m_RectTransform.localPosition = paramA.m_Position
											 + (paramB.m_Position - paramA.m_Position)*t;

		// Only Z rotation is driven. X and Y keep their current values.
		this.m_RectTransform.localEulerAngles = new Vector3( this.m_RectTransform.localEulerAngles.x,
															this.m_RectTransform.localEulerAngles.y,
														paramA.m_Rotate + (paramB.m_Rotate - paramA.m_Rotate)*t );

		this.m_RectTransform.localScale = paramA.m_Scale + (paramB.m_Scale-paramA.m_Scale)*t;

		this.m_CanvasGroup.alpha = paramA.m_Alpha + (paramB.m_Alpha-paramA.m_Alpha)*t;
	}

	/// <summary>
	/// Runs on every play, so each run gets fresh random values.
	/// </summary>
	void CalcRandom()
	{
		Vector2 v2;
		Vector3 v3;

		for( int i = 0; i < m_ParamList.Count; ++i ){
			if( m_FixedParamList.Count <= i ){
				m_FixedParamList.Add(new Param());
			}
			Param param = m_ParamList[i];
			Param fixedParam = m_FixedParamList[i];
			fixedParam.m_Frame = param.m_Frame + Random.Range(-param.m_FrameRand*0.5f,param.m_FrameRand*0.5f);
			v2.x = Random.Range(-param.m_PositionRand.x*0.5f,param.m_PositionRand.x*0.5f);
			v2.y = Random.Range(-param.m_PositionRand.y*0.5f,param.m_PositionRand.y*0.5f);
			fixedParam.m_Position = param.m_Position + v2;
			fixedParam.m_Rotate = param.m_Rotate + Random.Range(-param.m_RotateRand*0.5f,param.m_RotateRand*0.5f);
			v3.x = Random.Range(-param.m_ScaleRand.x*0.5f,param.m_ScaleRand.x*0.5f);
			v3.y = Random.Range(-param.m_ScaleRand.y*0.5f,param.m_ScaleRand.y*0.5f);
			v3.z = Random.Range(-param.m_ScaleRand.z*0.5f,param.m_ScaleRand.z*0.5f);
			fixedParam.m_Scale = param.m_Scale + v3;
			fixedParam.m_Alpha = param.m_Alpha + Random.Range(-param.m_AlphaRand*0.5f,param.m_AlphaRand*0.5f);
		}
	}

	/// <summary>
	/// 再生開始処理。
	/// </summary>
	public override void PlayStartExtendProcess()
	{
		CalcRandom();

		if( m_GameObject == null ){
			m_GameObject = this.gameObject;
		}
		// Components are looked up once and cached across plays.
		if( m_RectTransform == null )
		{
			m_RectTransform = this.GetComponent<RectTransform>();
		}
		if( m_CanvasGroup == null )
		{
			m_CanvasGroup = this.GetComponent<CanvasGroup>();
		}

		// Starts on the segment from keyframe 0 to 1 and shows keyframe 0 before the first Update.
		m_Current = 1;
		this.ApplyParam( m_Current, 0.0f );
		m_Time = 0.0f;
	}

	/// <summary>
	/// 再生を飛ばす処理。
	/// </summary>
	public override void Skip()
	{
		// Uses the randomized list from the last play, so PlayStart must have run at least once.
		ApplyParam( m_FixedParamList.Count, 0.0f );
		this.SetState(eActionAggregationState.Finish);
	}

	/// <summary>
	/// 終了した(Finish)状態から待機(Wait)状態へ戻すゲッター。
	/// </summary>
	public override void RecoveryFinishToWaitExtendProcess()
	{
		// Restores the first keyframe from the last play without new random values. PlayStart
		// rolls new ones.
		m_Current = 1;
		m_Time = 0.0f;
		ApplyParam( 1, 0.0f );
	}
}
