/*
 * Describes a skill's visual events as an asset and moves effect objects along their paths.
 * SkillActionGraphics keeps one event list per event type and tallies the effect IDs those events
 * need, after each ID is converted using the element and the asset's class, motion and grade
 * settings. The movement classes share one protocol: the constructor places the object at its
 * start, Play arms it, and Update, called once per frame, moves it by Time.deltaTime. Update
 * returns whether the object is still moving and reports an arrival through its out parameters
 * once per target.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Star
{
	//スキルアクション制御クラス
	public class SkillActionGraphics : ScriptableObject
	{
		public string m_ID;
		/// <summary>
		/// These class, motion and grade settings go into SkillActionUtility.ConvertEffectID with
		/// each event's ID and the element, in both ID methods below.
		/// </summary>
		public eClassType m_SettingClassType;
		public SByte m_SettingMotionID;
		public Byte m_SettingGrade;
		public List<SkillActionEvent_EffectPlay>              m_evEffectPlay;
		public List<SkillActionEvent_EffectProjectile_Straight> m_evEffectProjectile_Straight;
		public List<SkillActionEvent_EffectProjectile_Parabola> m_evEffectProjectile_Parabola;
		public List<SkillActionEvent_EffectProjectile_Penetrate> m_evEffectProjectile_Penetrate;
		public List<SkillActionEvent_EffectAttach> m_evEffectAttach;
		public List<SkillActionEvent_EffectDetach> m_evEffectDetach;
		public List<SkillActionEvent_TrailAttach>  m_evTrailAttach;
		public List<SkillActionEvent_TrailDetach>  m_evTrailDetach;
		public List<SkillActionEvent_WeaponThrow_Parabola> m_evWeaponThrow_Parabola;
		public List<SkillActionEvent_WeaponVisible> m_evWeaponVisible;
		public List<SkillActionEvent_WeaponReset>  m_evWeaponReset;
		public List<SkillActionEvent_PlaySE>       m_evPlaySE;
		public List<SkillActionEvent_PlayVoice>    m_evPlayVoice;

		/// <summary>
		/// Returns how many times each converted effect ID is used by the play, penetrate,
		/// straight, parabola and attach events. A null list is skipped, and an asset with no such
		/// events gives an empty dictionary. Two play events and one attach event that convert to
		/// the same ID give a count of 3 for that key. Detach, trail, weapon and sound events add
		/// nothing here.
		/// </summary>
		public Dictionary<string, int> GetEffectIDs( eElementType elementType )
		{
			Dictionary<string, int> effectIdDict = new Dictionary<string, int>();
			//エフェクト再生
			if( m_evEffectPlay != null )
			{
				for( int i=0;i<m_evEffectPlay.Count;i++ )
				{
					string effectId = SkillActionUtility.ConvertEffectID( m_evEffectPlay[ i ].m_EffectID, elementType, m_SettingClassType, m_SettingMotionID, m_SettingGrade );
					if( effectIdDict.ContainsKey( effectId ) )
					{
						effectIdDict[ effectId ] ++;
					}
					else
					{
						effectIdDict.Add( effectId, 1 );
					}
				}
			}
			//エフェクト飛翔(貫通)
			if( m_evEffectProjectile_Penetrate != null ){
				for( int i=0;i<m_evEffectProjectile_Penetrate.Count; i++ )
				{
					string effectId = SkillActionUtility.ConvertEffectID( m_evEffectProjectile_Penetrate[ i ].m_EffectID, elementType, m_SettingClassType, m_SettingMotionID, m_SettingGrade );
					if( effectIdDict.ContainsKey( effectId ) )
					{
						effectIdDict[ effectId ] ++;
					}
					else
					{
						effectIdDict.Add( effectId, 1 );
					}
				}
			}

			//エフェクト飛翔(直進)
			if( m_evEffectProjectile_Straight != null ){
				for( int i=0;i<m_evEffectProjectile_Straight.Count; i++ )
				{
					string effectId = SkillActionUtility.ConvertEffectID( m_evEffectProjectile_Straight[ i ].m_EffectID, elementType, m_SettingClassType, m_SettingMotionID, m_SettingGrade );
					if( effectIdDict.ContainsKey( effectId ) )
					{
						effectIdDict[ effectId ] ++;
					}
					else
					{
						effectIdDict.Add( effectId, 1 );
					}
				}
			}
			//エフェクト飛翔(放物線)
			if( m_evEffectProjectile_Parabola != null )
			{
				for( int i=0;i<m_evEffectProjectile_Parabola.Count;i++ )
				{
					string effectId = SkillActionUtility.ConvertEffectID( m_evEffectProjectile_Parabola[ i ].m_EffectID, elementType, m_SettingClassType, m_SettingMotionID, m_SettingGrade );
					if( effectIdDict.ContainsKey( effectId ) )
					{
						effectIdDict[ effectId ] ++;
					}
					else
					{
						effectIdDict.Add( effectId, 1 );
					}
				}
			}
			//エフェクト接着
			if( m_evEffectAttach != null )
			{
				for( int i=0;i<m_evEffectAttach.Count;i++ )
				{
					string effectId = SkillActionUtility.ConvertEffectID( m_evEffectAttach[ i ].m_EffectID, elementType, m_SettingClassType, m_SettingMotionID, m_SettingGrade );
					if( effectIdDict.ContainsKey( effectId ) )
					{
						effectIdDict[ effectId ] ++;
					}
					else
					{
						effectIdDict.Add( effectId, 1 );
					}
				}
			}
			
			return effectIdDict;
		}

		/// <summary>
		/// Uses the same tally as GetEffectIDs, but only over trail attach events, so trail IDs
		/// stay apart from the other effect IDs.
		/// </summary>
		public Dictionary<string, int> GetTrailEffectIDs( eElementType elementType )
		{
			Dictionary<string, int> effectIdDict = new Dictionary<string, int>();
			//トレイル接着
			if( m_evTrailAttach != null )
			{
				for( int i=0;i<m_evTrailAttach.Count;i++ )
				{
					string effectId = SkillActionUtility.ConvertEffectID( m_evTrailAttach[ i ].m_EffectID, elementType, m_SettingClassType, m_SettingMotionID, m_SettingGrade );
					if( effectIdDict.ContainsKey( effectId ) )
					{
						effectIdDict[ effectId ] ++;
					}
					else
					{
						effectIdDict.Add( effectId, 1 );
					}
				}
			}

			return effectIdDict;
		}
	}

	//アクショングラフィック用移動基底クラス
	public class SkillActionMovementBase {
		/// <summary>
		/// Only Play sets this, and a subclass's Update clears it on finish; each subclass Update
		/// does nothing while it is false.
		/// </summary>
		protected bool m_IsMoving;
		protected Transform m_MoveObj;
		/// <summary>
		/// Chooses whether positions are written to localPosition or position; the start and target
		/// positions must be given in that same space.
		/// </summary>
		protected bool m_IsLocalPos;

		public SkillActionMovementBase( Transform moveObj, bool isLocalPos )
		{
			m_MoveObj = moveObj;
			m_IsLocalPos = isLocalPos;
		}

		public bool IsMoving{
			get{
				return m_IsMoving;
			}
		}

		public Transform MoveObj{
			get{
				return m_MoveObj;
			}
		}

		public void Play()
		{	
			m_IsMoving = true;
		}

		/// <summary>
		/// The base version never moves anything: it reports no arrival (index -1, zero position)
		/// and only echoes the moving flag.
		/// </summary>
		public virtual bool Update( out int out_arrivalIndex, out Vector3 out_arrivalPos )
		{
			out_arrivalIndex = -1;
			out_arrivalPos = Vector3.zero;
			return m_IsMoving;
		}
	}

	//アクショングラフィック用直進移動クラス
	public class SkillActionMovementStraight : SkillActionMovementBase {
		Vector3 m_StartPos;
		Vector3 m_TargetPos;
		float m_Speed;

		float m_ArrivalSec;
		bool m_IsArrival;

		float m_t;
	
		/// <summary>
		/// The arrival time uses only the x and y distance, though z is still interpolated. For
		/// example, start (0,0,5), target (3,4,0) and speed 10 give a distance of 5 and an arrival
		/// time of 0.5 seconds. If start and target share x and y, the time is 0 seconds and the
		/// first Update reports arrival at once.
		/// </summary>
		public SkillActionMovementStraight( Transform moveObj, bool isLocalPos, Vector3 startPos, Vector3 targetPos, float speed ) : base( moveObj, isLocalPos )
		{
			m_StartPos = startPos;
			m_TargetPos = targetPos;
			m_Speed = speed;

			//目的地までの到着時間を算出
			Vector2 V2StartPos = m_StartPos;
			Vector2 V2TargetPos = m_TargetPos;
			float dist = Vector2.Distance( V2StartPos, V2TargetPos );
			m_ArrivalSec = dist / m_Speed;
			
			m_t = 0;
			m_IsArrival = false;

			if( isLocalPos ){ 
				m_MoveObj.localPosition = m_StartPos;
			} else {
				m_MoveObj.position = m_StartPos;
			}
		}

		public override bool Update( out int out_arrivalIndex, out Vector3 out_arrivalPos )
		{
			out_arrivalIndex = -1;
			out_arrivalPos = Vector3.zero;
			if( m_IsMoving == false ){ return false; }

			if( m_t < m_ArrivalSec ){
				// Clamping to m_ArrivalSec keeps t at most 1, so the last frame lands exactly on
				// the target instead of overshooting it.
				m_t = Mathf.Min( m_t + Time.deltaTime, m_ArrivalSec );
				float t = m_t / m_ArrivalSec;
				Vector3 movePos = Vector3.Lerp( m_StartPos, m_TargetPos, t );
				if( m_IsLocalPos ){ 
					m_MoveObj.localPosition = movePos;
				} else {
					m_MoveObj.position = movePos;
				}
			}
			
			// Arrival is reported only on the frame where m_t reaches the end; later calls return
			// false early because m_IsMoving has been cleared.
			if( m_t >= m_ArrivalSec ){
				m_IsMoving = false;
				if( m_IsArrival == false ){
					out_arrivalIndex = 0;
					out_arrivalPos = m_TargetPos;
					m_IsArrival = true;
				}
			}
			return m_IsMoving;
		}
	}

	//アクショングラフィック用放物線移動クラス
	public class SkillActionMovementParabola : SkillActionMovementBase {
		Vector3 m_StartPos;
		Vector3 m_TargetPos;

		/// <summary>
		/// The constructor replaces these default values.
		/// </summary>
		float m_ArrivalSec = 1.0f;
		float m_g = 9.8f;
		Vector3 m_vMove = Vector3.zero;
		bool m_IsArrival;
		

		float m_t;
	
		/// <summary>
		/// The horizontal velocities are the displacement divided by arrivalSec. The vertical start
		/// speed solves vy0*T - g*T*T/2 = h, so the curve ends at the target height. With h 0, T 1
		/// and g 9.8, vy0 is 4.9 and the peak of 1.225 is reached at 0.5 s.
		/// </summary>
		public SkillActionMovementParabola( Transform moveObj, bool isLocalPos, Vector3 startPos, Vector3 targetPos, float arrivalSec, float gravityAccel ) : base( moveObj, isLocalPos )
		{
			m_StartPos = startPos;
			m_TargetPos = targetPos;
			m_ArrivalSec = arrivalSec;
			m_g = gravityAccel;

			m_t = 0;

			float vx0 = m_TargetPos.x - m_StartPos.x;
			float vx = vx0 / m_ArrivalSec;
			float h = m_TargetPos.y - m_StartPos.y;
			float vy0 = (h + (0.5f * m_ArrivalSec * m_ArrivalSec * m_g)) / m_ArrivalSec;
			float vz0 = m_TargetPos.z - m_StartPos.z;
			float vz = vz0 / m_ArrivalSec;

			m_vMove = new Vector3( vx, vy0, vz );

			m_IsArrival = false;

			if( m_IsLocalPos ){ 
				m_MoveObj.localPosition = m_StartPos;
			} else {
				m_MoveObj.position = m_StartPos;
			}
		}
	
		public override bool Update( out int out_arrivalIndex, out Vector3 out_arrivalPos )
		{
			out_arrivalIndex = -1;
			out_arrivalPos = Vector3.zero;
			if( m_IsMoving == false ){ return false; }

			if( m_t < m_ArrivalSec ){
				m_t = Mathf.Min( m_t + Time.deltaTime, m_ArrivalSec );
				float t = m_t / m_ArrivalSec;
				// Dividing and then multiplying by m_ArrivalSec leaves t as the elapsed seconds,
				// which the velocity formulas below expect.
				t *= m_ArrivalSec;

				// Gives the offset from the start after t seconds: linear in x and z, and vy0*t
				// minus g*t*t/2 in y.
				Vector3 v0 = new Vector3(
					m_vMove.x * t,
					(m_vMove.y - (0.5f * m_g * t)) * t,
					m_vMove.z * t
				);
					
				Vector3 movePos = m_StartPos + v0;
				if( m_IsLocalPos ){ 
					m_MoveObj.localPosition = movePos;
				} else {
					m_MoveObj.position = movePos;
				}
			}
			
			if( m_t >= m_ArrivalSec ){
				m_IsMoving = false;
				if( m_IsArrival == false ){
					out_arrivalIndex = 0;
					out_arrivalPos = m_TargetPos;
					m_IsArrival = true;
				}
			}
			return m_IsMoving;
		}
	}

	//アクショングラフィック用貫通移動クラス
	public class SkillActionMovementPenetrate : SkillActionMovementBase {
		Vector3 m_StartPos;
		List<Vector3> m_TargetPosList;
		float m_Speed;

		float m_DelaySec;
		float m_AliveSec;

		List<bool> m_IsArrivals;

		

		float m_t;
		Vector3 m_vDir = Vector3.zero;
	
		/// <summary>
		/// Movement is along x only, toward the side of the start where the first target lies, so
		/// targetPosList needs at least one entry. Each target gets a parallel arrival flag so that
		/// it is reported only once.
		/// </summary>
		public SkillActionMovementPenetrate( Transform moveObj, bool isLocalPos, Vector3 startPos, List<Vector3> targetPosList, float speed, float delaySec, float aliveSec ) : base( moveObj, isLocalPos )
		{
			m_StartPos = startPos;
			m_TargetPosList = targetPosList;
			m_Speed = speed;

			m_DelaySec = delaySec;
			m_AliveSec = aliveSec;

			if( m_TargetPosList[ 0 ].x < startPos.x ){
				m_vDir = new Vector3( -1.0f, 0.0f, 0.0f );
			} else {
				m_vDir = new Vector3( 1.0f, 0.0f, 0.0f );
			}
			m_vDir.Normalize();

			m_IsArrivals = new List<bool>();
			for( int i = 0; i < m_TargetPosList.Count; i++ ){
				m_IsArrivals.Add( false );
			}

			if( isLocalPos ){ 
				m_MoveObj.localPosition = m_StartPos;
			} else {
				m_MoveObj.position = m_StartPos;
			}
		}
	
		public override bool Update( out int out_arrivalIndex, out Vector3 out_arrivalPos )
		{
			out_arrivalIndex = -1;
			out_arrivalPos = Vector3.zero;
			if( m_IsMoving == false ){ return false; }

			// The delay counts down first. While any of it remains, the object stays at the start,
			// m_t does not advance, and true is returned.
			m_DelaySec -= Time.deltaTime;
			if( 0.0f < m_DelaySec ){ return true; }

			// Motion lasts m_AliveSec seconds after the delay and passes through the targets
			// instead of stopping at them. The frame after that time is used up clears m_IsMoving
			// and returns false.
			if( m_t < m_AliveSec ){
				m_t = m_t + Time.deltaTime;
				Vector3 nowPos = Vector3.zero;
				// The object moves relative to its current position, so the placement done in the
				// constructor is the real starting point.
				Vector3 v0 =  m_vDir * m_Speed * Time.deltaTime;
					
				if( m_IsLocalPos ){ 
					m_MoveObj.localPosition += v0;
					nowPos = m_MoveObj.localPosition;
				} else {
					m_MoveObj.position += v0;
					nowPos = m_MoveObj.position;
				}
			
				// Only x is compared. The break means at most one target is reported per frame; a
				// second target passed in the same frame is reported on the next one, because the
				// position stays past it.
				for( int i = 0; i < m_TargetPosList.Count; i++ ){
					if( m_IsArrivals[ i ] == true ){ continue; }

					if( m_vDir.x < 0 ){
						if( nowPos.x <= m_TargetPosList[ i ].x ){
							out_arrivalIndex = i;
							out_arrivalPos = m_TargetPosList[ i ];
							m_IsArrivals[ i ] = true;
							break;
						}
					} else {
						if( nowPos.x >= m_TargetPosList[ i ].x ){
							out_arrivalIndex = i;
							out_arrivalPos = m_TargetPosList[ i ];
							m_IsArrivals[ i ] = true;
							break;
						}
					}
				}
			} else {
				m_IsMoving = false;
			}
			return m_IsMoving;
		}
	}
}
