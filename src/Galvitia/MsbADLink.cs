/*
 * Keeps two joints of an articulated dynamics handler near a rest length by moving their world
 * positions along the line between them. Init copies the link parameters, looks both joints up
 * through the owner and picks the correction coefficient, so the owner's joint array must already
 * exist. Prepare rescales the rest length, and ConstraintForce then applies either a one-step or a
 * time-scaled correction, returning a magnitude the owner compares against 1e-6 to decide whether
 * to keep sweeping.
 */
using UnityEngine;

namespace Galvitia
{
	public class MsbADLink
	{
		private MsbArticulatedDynamicsHandler		m_Owner;
		private MsbADLinkParam						m_Work;
		private MsbADJoint							m_SrcJoint;
		private MsbADJoint							m_TgtJoint;
		/// <summary>
		/// Fraction of the stretch removed per call: 1 when the source is the target's direct
		/// hierarchy parent, otherwise the owner's link constraint force.
		/// </summary>
		private float								m_InternalForceCoef;
		private float								m_LengthForConstraint;
		
		//-------------------------------------------------------------------------
		//		メンバ
		//-------------------------------------------------------------------------
		public MsbADLink()
		{
		}
		
		public void Init(MsbArticulatedDynamicsHandler owner, MsbADLinkParam src)
		{
			m_Owner = owner;
			m_Work = new MsbADLinkParam( src );
			m_SrcJoint = m_Owner.GetJoint( GetSrcJointIndex() );
			m_TgtJoint = m_Owner.GetJoint( GetTgtJointIndex() );
			m_LengthForConstraint = GetLength();

			//		□リンクの両端のジョイントが同じIKヒエラルキーならば// 
			if ( m_TgtJoint.GetADHieCalc().m_HieCalcParent == m_SrcJoint.GetADHieCalc() )
			{
				m_InternalForceCoef = 1.0f;

				if( GetLinkType() == eADLinkType.eADLinkType_Spring )
				{
					//	□親子関係のあるジョイント同士のバネタイプの場合// 
					m_TgtJoint.EnableIKLinkStrecth( true );
				}
			}
			else
			{
				//		□親子でない場合InternalForceCoefを使用// 
				m_InternalForceCoef = m_Owner.GetLinkConstraintForce();
			}
		}
		
		public void Prepare()
		{
			// Measures the source matrix's scale by transforming (1,1,1) without translation and
			// comparing lengths: a uniform scale of 2 gives sqrt(12)/sqrt(3) = 2, so a rest length
			// of 0.5 becomes 1.0.
			Vector3	pos = Vector3.one;
			float	normalLength = pos.magnitude;
			pos = m_SrcJoint.GetADHieCalc().m_Matrix.MultiplyVector( pos );
			float	scaleLength = pos.magnitude;
				
			float 	ratio = scaleLength / normalLength;
			m_LengthForConstraint = GetLength() * ratio;
		}
		
		public float ConstraintForce( float fDt )
		{
			switch( GetLinkType() )
			{
			case eADLinkType.eADLinkType_Standard:
				return ConstraintForceStandard();
			case eADLinkType.eADLinkType_Spring:
				return ConstraintForceSpring( fDt );
			default:
				return 0.0f;
			}
		}

		public eADLinkType GetLinkType()
		{
			return m_Work.m_LinkType;
		}
		
		public int GetSrcJointIndex()
		{
			return m_Work.m_SrcADJointIdx;
		}
		
		public int GetTgtJointIndex()
		{
			return m_Work.m_DstADJointIdx;
		}
		
		public float GetLength()
		{
			return m_Work.m_Length;
		}
		public float GetRadius()
		{
			return m_Work.m_Radius;
		}

		public MsbADJoint GetSrcJoint()
		{
			return m_SrcJoint;
		}
		
		public MsbADJoint GetTgtJoint()
		{
			return m_TgtJoint;
		}
		
		///<summary>
		/// 通常つながれている配置で相互に引っ張りあう/// 
		/// 戻り値：拘束力（Nつまり重さ）
		///</summary>
		public float ConstraintForceStandard()
		{
			Vector3	St = m_SrcJoint.GetWorldPosition();
			Vector3	target = m_TgtJoint.GetWorldPosition();

			float StMass, target_mass;
			// A locked end gets all the weight: with the source locked its mass is 1 and the
			// target's 0, so only the target moves.
			if ( m_SrcJoint.IsLock() )// ..固定されていれば完璧でなくてもあきらめる// 
			{
				StMass = 1.0f;
				target_mass = 0.0f;
			}
			else if ( m_TgtJoint.IsLock() )
			{
				StMass = 0.0f;
				target_mass = 1.0f;
			}
			else 
			{
				StMass = m_SrcJoint.GetMass();
				target_mass = m_TgtJoint.GetMass();
			}
			Vector3	dv_target = target - St;

			float len = dv_target.magnitude;

			float diff_dist = len - m_LengthForConstraint;

			float force = diff_dist * m_InternalForceCoef;
			// Only stretching is corrected; a link at or below its rest length is left alone and
			// reports zero.
			if ( force <= 0.0f ) 
			{
				return 0.0f;
			}

			dv_target /= len;
			Vector3 newInfluence_target, newInfluence_St;

			float mass = StMass + target_mass;
			// Each end moves by the other end's share of the total mass, so the heavier joint
			// moves less and the two moves add up to force: rest 1, length 1.5, coefficient 1,
			// masses 1 and 3 give force 0.5, m1 0.125, source moved 0.375 and target 0.125,
			// leaving length 1.
			float m1 = force / mass;
			
			float InfluenceDist_target = m1 * target_mass;
			float InfluenceDist_St = m1 * StMass;

			newInfluence_target = dv_target * InfluenceDist_target;
			newInfluence_St = dv_target * InfluenceDist_St;
			// 
			Vector3	new_St = St + newInfluence_target;
			Vector3	new_target = target - newInfluence_St;
			// 
			m_SrcJoint.SetWorldPosition( new_St );
			m_TgtJoint.SetWorldPosition( new_target );

			return force;
		}

		///<summary>
		/// このジョイント間の距離を以前の位置と比較/// 
		/// 補正値で近づける 
		/// 戻り値：拘束力（Nつまり重さ）
		///</summary>
		public float ConstraintForceSpring( float fDt )
		{
			Vector3	St = m_SrcJoint.GetWorldPosition();
			Vector3	target = m_TgtJoint.GetWorldPosition();

			float StMass, target_mass;
			if ( m_SrcJoint.IsLock() )// ..固定されていれば完璧でなくてもあきらめる// 
			{
				StMass = 1.0f;
				target_mass = 0.0f;
			}
			else if ( m_TgtJoint.IsLock() )
			{
				StMass = 0.0f;
				target_mass = 1.0f;
			}
			else 
			{
				StMass = m_SrcJoint.GetMass();
				target_mass = m_TgtJoint.GetMass();
			}
			Vector3	dv_target = target - St;
			float	len = dv_target.magnitude;
			float	diff_dist = len - m_LengthForConstraint;

			// A stretch of 1e-6 or less, including any compression, is ignored.
			if (diff_dist  <= 1.0e-6f)// 縮む方向 
			{
				return 0.0f;
			}

			dv_target /= len;

			float mass = StMass + target_mass;
			float force = diff_dist * m_InternalForceCoef / mass;

			// The total movement is diff * coef * fDt squared / total mass, split by the other
			// end's mass share; f, not the movement, is returned.
			float f = force * fDt;
			Vector3 newInfluence;
			newInfluence = dv_target * (f * target_mass/mass);
			
			Vector3	newInfluence_St;
			newInfluence_St = dv_target * (f * StMass/mass);
			
			
			Vector3	new_St = St + newInfluence * fDt;
			Vector3	new_target = target - newInfluence_St * fDt;

			m_SrcJoint.SetWorldPosition( new_St );
			m_TgtJoint.SetWorldPosition( new_target );
			// 
			return f;
		}
	};
}
