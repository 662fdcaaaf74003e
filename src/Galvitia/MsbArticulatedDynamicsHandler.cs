/*
 * Runs a position-based simulation of a jointed chain and writes it back. Init copies the
 * serialized parameters, creates every joint, wires parents and seeds positions from each joint's
 * matrix, and only then creates links, since links look joints up by index.
 * CalculateHierarchyMatrix, DoWork and Flush share m_bStartFromScratch and m_OldRootPosition: the
 * flag resets joints on a fresh start and is cleared after the first solver pass and by Flush.
 * DoWork runs two passes of root preparation, external forces, link constraints, IK re-orientation
 * of parent rotations and per-joint finalization.
 */
using UnityEngine;
using System.Linq;
using System;

namespace Galvitia
{
	[Serializable]
	public class MsbArticulatedDynamicsHandler
	{
		public string							m_Name;
		public MsbADParam	 					m_Src;
		public MsbADJointParam[]				m_SrcMsbADJointParamArray;
		public	MsbADLinkParam[]				m_SrcMsbADLinkParamArray;
		
		private	MsbADJoint[]					m_MsbADJointArray;
		private	MsbADLink[]						m_MsbADLinkArray;
		
		private MsbHandler							m_Owner;
		/// <summary>
		/// Working copy of m_Src made in Init; the setters change this copy, so the serialized
		/// m_Src keeps its values.
		/// </summary>
		private MsbADParam							m_Work;
		
		/// <summary>
		/// Root positions stored at the end of the last DoWork, or taken from the hierarchy nodes
		/// on a fresh start; Prepare passes the difference to each IK group.
		/// </summary>
		private Vector3[]							m_OldRootPosition;
		/// <summary>
		/// Joint-array index of each root in creation order; the joints of a root's IK group are
		/// expected to follow it contiguously.
		/// </summary>
		private int[]								m_RootIndexArray;
		
		private int									m_DiscardTranslateFlags;
	
		private	bool								m_bStartFromScratch;
		
		private eLimitationAngleMode				m_LimitationAngleMode;
	
		[Serializable]
		public class MsbADParam
		{
			public float m_AnimBlendRatio;		//	// アニメーションとのブレンド率 / 
			public float m_KeepShapeCoef;		//	// 形状維持状能を使用するかどうか？ / 
			public float m_LinkConstraintForce;	//	// バネモデル成分 / 
			public float m_LimitationAngle;		//	// 回転を制限する角度
			public float m_AirFrictionCoef;
		
			public int	 m_JntNum;				//	/**< 関節数 */ 
			public int	 m_LinkNum;				//	/**< リンク数 */ 
		
			public int	 m_RootJntNum;			//	/**< ルートの総数 */ 
			public int	 m_HierachyDepth;		//	/**< 最大階層数 */ 

			public int	 m_RefID;				//	// 識別用ID / 

			public int	 m_CollisionNum;		//	// Collision数 / 
			
			public MsbADParam()
			{
			}
			
			public MsbADParam( MsbADParam src )
			{
				m_AnimBlendRatio = src.m_AnimBlendRatio;
				m_KeepShapeCoef = src.m_KeepShapeCoef;
				m_LinkConstraintForce = src.m_LinkConstraintForce;
				m_LimitationAngle = src.m_LimitationAngle;
				m_AirFrictionCoef = src.m_AirFrictionCoef;
				m_JntNum = src.m_JntNum;
				m_LinkNum = src.m_LinkNum;
				m_RootJntNum = src.m_RootJntNum;
				m_HierachyDepth = src.m_HierachyDepth;
				m_RefID = src.m_RefID;
				m_CollisionNum = src.m_CollisionNum;
			}
		}
		
		public enum eLimitationAngleMode
		{
			eLimitationAngleMode_Disable,
			eLimitationAngleMode_Standard,
			eLimitationAngleMode_ExceptCollide,
		};
		
		public MsbArticulatedDynamicsHandler()
		{
		}

		public void Init( MsbHandler msbHandler )
		{
			m_Owner = msbHandler;
			
			m_Work = new MsbADParam( m_Src );
			
			// Both arrays are sized by m_RootJntNum, so the number of joints reporting IsRoot must
			// not exceed it.
			m_OldRootPosition = new Vector3[ m_Work.m_RootJntNum ];
			m_RootIndexArray = new int[ m_Work.m_RootJntNum ];
			
			m_DiscardTranslateFlags = 0;
			
			m_bStartFromScratch = true;
			
			m_LimitationAngleMode = eLimitationAngleMode.eLimitationAngleMode_Standard;
			
			s32 rootIdx = 0;
			m_MsbADJointArray = new MsbADJoint[m_SrcMsbADJointParamArray.Count()];
			//	ジョイント作成
			for( int i = 0; i < m_SrcMsbADJointParamArray.Count(); ++i )
			{
				//	ジョイント初期化
				MsbADJoint msbADJoint = new MsbADJoint();
				msbADJoint.Init( this, m_SrcMsbADJointParamArray[i] );
				
				//	ルートジョイント？
				if( msbADJoint.IsRoot() == true )
				{
					m_RootIndexArray[rootIdx] = i;
					
					m_OldRootPosition[rootIdx] = Vector3.zero;
			
					rootIdx++;
				}
				
				m_MsbADJointArray[i] = msbADJoint;
			}

			// Parents are set in a second pass so a parent index may refer to any joint, including
			// one later in the array.
			foreach( var j in m_MsbADJointArray )//	接続関係をパラメータからセット
			{
				MsbADJoint.AD_HIE_CALC adHierarchyCalc = j.GetADHieCalc();
				
				int index = j.GetParentIdxOfADHierarchy();
				if( index != -1 )
				{
					j.SetParent( m_MsbADJointArray[index] );
				}
			
				adHierarchyCalc.MakeMatrix();
				
				// Column 3 is the matrix translation; giving current and previous position the
				// same value starts each joint with no displacement between steps.
				j.SetWorldPosition( adHierarchyCalc.m_Matrix.GetColumn(3) );
				j.SetOldWorldPosition( adHierarchyCalc.m_Matrix.GetColumn(3) );
			}
			
			m_MsbADLinkArray = new MsbADLink[m_SrcMsbADLinkParamArray.Count()];	///< AnimDynLinkハンドルの配列 / 
			//	リンク作成
			for( int i = 0; i < m_SrcMsbADLinkParamArray.Count(); ++i )
			{
				MsbADLink msbADLink = new MsbADLink();
				msbADLink.Init( this, m_SrcMsbADLinkParamArray[i] );
						
				m_MsbADLinkArray[i] = msbADLink;
			}		
		}


		public MsbHandler GetOwner()
		{
			return m_Owner;
		}

		public int GetJointNum()
		{
			return m_MsbADJointArray == null ? 0 : m_MsbADJointArray.Count();
		}
		
		public MsbADJoint GetJoint( int index )
		{
			return m_MsbADJointArray[index];
		}

		public int GetLinkNum()
		{
			return m_MsbADLinkArray == null ? 0 : m_MsbADLinkArray.Count();
		}
	
		public MsbADLink GetLink( int index )
		{
			return m_MsbADLinkArray[index];
		}
			
		public int GetRootNum()
		{
			return m_RootIndexArray == null ? 0 : m_RootIndexArray.Count();
		}
		
		public MsbADJoint GetRoot( int index )
		{
			return GetJoint( m_RootIndexArray[index] );
		}
		
		//	アニメーションブレンド率取得 / 
		public float GetAnimBlendRatio()
		{
			return m_Work.m_AnimBlendRatio;
		}
		//	アニメーションブレンド率設定 / 
		public void SetAnimBlendRatio( float ratio )
		{
			m_Work.m_AnimBlendRatio = ratio;
		}
		
		//	Keep Shape Coef取得 / 
		public float GetKeepShapeCoef()
		{
			return m_Work.m_KeepShapeCoef;
		}
		//	Keep Shape Coef設定 / 
		public void SetKeepShapeCoef( float coef )
		{
			m_Work.m_KeepShapeCoef = coef;
		}
		
		public float GetLinkConstraintForce()
		{
			return m_Work.m_LinkConstraintForce;
		}
		
		public float GetLimitationAngle()
		{
			return m_Work.m_LimitationAngle;
		}
		
		public void SetDiscardTranslate( bool bX, bool bY, bool bZ )
		{
			m_DiscardTranslateFlags = (bX ? 0x0001 : 0) | (bY ? 0x0002 : 0) | (bZ ? 0x0004 : 0);
		}
		
		public bool IsDiscardTranslateX()
		{
			return (m_DiscardTranslateFlags & 0x0001) != 0;
		}
		
		public bool IsDiscardTranslateY()
		{
			return (m_DiscardTranslateFlags & 0x00002) != 0;
		}
		
		public bool IsDiscardTranslateZ()
		{
			return (m_DiscardTranslateFlags & 0x00004) != 0;
		}
		
		public void SetLimitationAngleMode( eLimitationAngleMode limitAngleMode )
		{
			m_LimitationAngleMode = limitAngleMode;
		}
		
		public eLimitationAngleMode GetLimitationAngleMode()
		{
			return m_LimitationAngleMode;
		}
		
		public float GetAirFrictionCoef()
		{
			return m_Work.m_AirFrictionCoef;
		}
		
		public string GetName()
		{
			return m_Name;
		}
		
		public int GetRefID()
		{
			return m_Work.m_RefID;
		}
		
		///<summary>
		/// アニメーションブレンド中かどうか /
		///</summary>
		private bool IsAnimationBlend()
		{
			return ( GetAnimBlendRatio() > 1e-6f );
		}

		//	ジョイントの現在の状態から階層行列を更新// 
		public void CalculateHierarchyMatrix()
		{
			for ( int i = 0; i < GetJointNum(); ++i )
			{
				MsbADJoint msbADJoint = GetJoint( i );

				if( m_bStartFromScratch )
				{
					msbADJoint.StartFromScratch();	// ..HIE_CALCを初期化// 
				}
			}
			
			// Seeds the previous root positions from the hierarchy nodes, so the first Prepare
			// measures root movement from where the roots are now rather than from the zero
			// vectors Init stored.
			if( m_bStartFromScratch )
			{
				for ( s32 i = 0; i < GetRootNum(); ++i )
				{
					MsbADJoint msbADJoint = GetRoot( i );
					
					m_OldRootPosition[i] = ((Component)msbADJoint.GetHierarchyNode()).transform.position;
				}
			}
		}
		
		
		
		///<summary>
		/// Frame実行.// 
		///</summary>
		public void DoWork()
		{
			// Iteration counts and the time step are fixed: one constraint round per pass, two
			// passes, a step of 1/60 s, and neither IK stretch nor animation blending forced on.
			int		linkConstraintForceRep = 1;
			int		ikLoopRep = 2;
			float	fDt = 0.016666668f;
			bool	bEnableIKLinkStretch = false;
			bool	bAnimBlend = false;
			
			// 
			float fDtRepci = 1.0f/ fDt;// ..精度を調べる「必要のない」除算処理を減らす 
			// 
			for ( int ikLoop = 0; ikLoop < ikLoopRep; ++ikLoop )
			{
				Prepare();/* prediction後のジョイントの位置からリンクの長さを取得 */
				// 
				for ( int i = 0; i < linkConstraintForceRep; ++i )
				{
					for ( int j = 0; j < GetJointNum(); ++j )
					{
						MsbADJoint msbADJoint = GetJoint( j );
						
						msbADJoint.ExternalForce( fDt );
					}
					// 
					LinkConstraintForce( fDt, linkConstraintForceRep );/* 基本的にリンクで引っ張る 
																		戻り値：拘束力（Nつまり重さ）
																		ConstraintForceStandard()を参照
																	*/
				}
				IKSolve( bEnableIKLinkStretch, bAnimBlend );/* 外部から強制的に力が加わり変更された位置に、行列が間違った値を持っているので、親から順に行列を求める必要がある */
				// 
				Finalyze( fDtRepci, true );
				
				// Clearing the flag here means only the first pass of a fresh start prepares
				// joints as a fresh start.
				m_bStartFromScratch = false;
			}
			
			// Stores where the roots ended up so the next call's Prepare sees only the movement
			// made since.
			for ( int i = 0; i < GetRootNum(); ++i )
			{
				MsbADJoint msbADJoint = GetRoot( i );
				
				m_OldRootPosition[i] = msbADJoint.GetWorldPosition();
			}	
		}


		private void Prepare()
		{
			for ( int i = 0; i < GetRootNum(); ++i )
			{				
				MsbADJoint msbADJoint = GetRoot( i );
				
				Vector3 hierarchyRootOffset = Vector3.zero;
				
				// The root itself is prepared with a zero offset; the offset is then taken as its
				// node's movement since the stored position.
				msbADJoint.Prepare( hierarchyRootOffset, m_bStartFromScratch );
				
				hierarchyRootOffset = msbADJoint.GetHierarchyNode().GetTransform().position - m_OldRootPosition[i];
				
				// An axis keeps its offset only when its discard flag is set; every other
				// component is zeroed, so with no flags set the group gets a zero offset.
				if (!IsDiscardTranslateX())
					hierarchyRootOffset.x = 0.0f;
				if (!IsDiscardTranslateY())
					hierarchyRootOffset.y = 0.0f;
				if (!IsDiscardTranslateZ())
					hierarchyRootOffset.z = 0.0f;
				
				/* 親子関係のあるIKグループのジョイント（rootの次から順に）に移動量を伝達する */
				for ( int j = 1; j < msbADJoint.GetNumberOfIKGroup(); ++j )
				{
					MsbADJoint subJoint = GetJoint( m_RootIndexArray[i] + j );
					
					subJoint.Prepare( hierarchyRootOffset, m_bStartFromScratch );
				}
				
			}
			
			for ( int i = 0; i < GetLinkNum(); ++i )
			{
				MsbADLink msbADLink = GetLink( i );
				
				msbADLink.Prepare();
			}
		}
		
		private void LinkConstraintForce( float fDt, int linkConstraintForceRep )
		{
			// Sweeps the links alternately forward and backward, skipping links with both ends
			// locked, until a sweep produces no result of 1e-6 or more or the round limit is
			// reached. Each sweep starts one link in from where the previous one ended, so that
			// link is not corrected twice in a row: with 4 links and a limit of 1 the order is
			// 0,1,2,3 then 2,1,0.
			int First_loop = 0;
			
			int loop = 0;
			for ( ; ; )
			{
				bool finish = true;
				
				for ( int x = First_loop; x < GetLinkNum(); x++ )
				{
					MsbADLink msbADLink = GetLink( x );
					
					MsbADJoint msbADJointSrc = msbADLink.GetSrcJoint();
					
					MsbADJoint msbADJointDst = msbADLink.GetTgtJoint();
				
					if ( msbADJointSrc.IsLock() == true && msbADJointDst.IsLock() == true )
					{
						continue;
					}
				
					if ( msbADLink.ConstraintForce( fDt ) >= 1e-6f )
					{
						finish = false;
					}
				}
		
				// A limit of zero or less stops after the first forward sweep.
				if ( linkConstraintForceRep <= 0 )
				{
					break;
				}
				
				if ( finish == true )
				{
					break;
				}
				
				First_loop = 1;
				
				for ( int x = GetLinkNum() - (First_loop + 1); x >= 0; x-- )
				{
					MsbADLink msbADLink = GetLink( x );
					
					MsbADJoint msbADJointSrc = msbADLink.GetSrcJoint();
					
					MsbADJoint msbADJointDst = msbADLink.GetTgtJoint();
				
					if ( msbADJointSrc.IsLock() == true && msbADJointDst.IsLock() == true )
					{
						continue;
					}

					if ( msbADLink.ConstraintForce( fDt ) >= 1e-6f )
					{
						finish = false;
					}
				}

				if ( finish == true )
				{
					break;
				}
				
				loop++;
				
				if ( loop >= linkConstraintForceRep )
				{
					break;
				}
			} 
		}
		
		/*! @brief	積分及び位置補正を行います。*/
		private void Finalyze( float fDtRepci, bool bAfterIKSolve )
		{
			for ( int i = 0; i < GetJointNum(); ++i )
			{
				MsbADJoint msbADJoint = GetJoint( i );
				
				msbADJoint.Finalyze( fDtRepci, bAfterIKSolve );
			}
		}
		
		
		/*! @brief	IKを解き行列伝達を行います。*/
		private void IKSolve( bool bEnableIKLinkStretch, bool bAnimBlend )
		{
			// For each root, rebuilds the root matrix and walks its IK group in array order,
			// turning each child's parent so the child's matrix position points at its simulated
			// world position; this relies on parents coming before their children so each parent
			// matrix is current when its child is handled.
			for ( int i = 0; i < GetRootNum(); ++i )
			{
				MsbADJoint rootJoint = GetRoot( i );
				
				rootJoint.GetADHieCalc().MakeMatrix();
					
				/* 親IKグループのジョイント（rootの次から順に）から行列を伝達し、
					通常ジョイントの更新を行う（IKを正確に解くために親から順番に算出している） */
				for ( int j = 1; j < rootJoint.GetNumberOfIKGroup(); ++j )
				{
					MsbADJoint msbADJointChild = GetJoint( m_RootIndexArray[i] + j );
					MsbADJoint msbADJointParent = GetJoint( msbADJointChild.GetParentIdxOfADHierarchy() );
					
					MsbADJoint.AD_HIE_CALC finalAD_HIE_CALC = msbADJointChild.GetADHieCalc();
					
					MsbADJoint.AD_HIE_CALC finalAD_HIE_CALC2 = msbADJointParent.GetADHieCalc();
					
					finalAD_HIE_CALC.MakeMatrix();
					
					// finalPos is where the matrices place the child, finalPos2 is the parent, and
					// finalChildPos is where the simulation moved the child.
					Vector3 finalPos = (Vector3)finalAD_HIE_CALC.m_Matrix.GetColumn( 3 );
					Vector3 finalPos2 = (Vector3)finalAD_HIE_CALC2.m_Matrix.GetColumn( 3 );
					
					Vector3 finalChildPos = msbADJointChild.GetWorldPosition();
	
					Vector3 dist = finalPos - finalPos2;
					Vector3 dist2 = finalChildPos - finalPos2;
					
					float len = dist.magnitude;
					float len2 = dist2.magnitude;
	
					// Undefined or zero-length directions are skipped and the child keeps its
					// matrix.
					if( float.IsNaN( len ) == true || float.IsNaN( len2 ) == true )
					{
						continue;
					}
				
					if ( len <= 0.0f || len2 <= 0.0f )
					{
						continue;
					}
		
					Vector3 dv = dist / len;
					Vector3 dv2 = dist2 / len2;
					
					float dif = Vector3.Dot( dv, dv2 );
					
					// Directions within about 0.81 degrees (cosine 0.9999) need no turn; only a
					// stretch of len2/len is applied, and only if stretching is enabled, e.g.
					// 1.2/1.0 gives scale 1.2.
					if ( dif >= 0.99990f )
					{
						if ( bEnableIKLinkStretch || msbADJointChild.IsIKLinkStretch() )/* Dirty断念用 */
						{
							finalAD_HIE_CALC.m_ScaleOfDistance = len2 / len;
							
							finalAD_HIE_CALC.MakeMatrix();
						}
					}
					else
					{
						Vector3 vec = Vector3.Cross( dv, dv2 );
						
						// A zero cross product with unaligned directions means they point opposite
						// ways, where no axis exists, so again only the stretch is applied.
						if ( Mathf.Abs( vec.x ) <= 0.0f &&
							Mathf.Abs( vec.y ) <= 0.0f &&
							Mathf.Abs( vec.z ) <= 0.0f )
						{
							if ( bEnableIKLinkStretch || msbADJointChild.IsIKLinkStretch() )/* Dirty断念用 */
							{
								finalAD_HIE_CALC.m_ScaleOfDistance = len2 / len;
								
								finalAD_HIE_CALC.MakeMatrix();
							}
						}
						else
						{
							// The axis is moved into the parent's local space because the turn is
							// multiplied onto the parent's own rotation.
							vec = Matrix4x4.Inverse( finalAD_HIE_CALC2.m_Matrix ).MultiplyVector( vec );
		
							vec.Normalize();
							
							/* 回転 */
							Quaternion rotation;
							
							// acos gives the turn in radians between 0 and pi.
							float angle = Mathf.Acos( dif );
						
							if ( msbADJointChild.IsCollided() == false || GetLimitationAngleMode() != eLimitationAngleMode.eLimitationAngleMode_Disable )
							{
								float tmpAngle = Mathf.Abs( angle );

								// Collided children are limited unless the mode is Disable; acos gives 0 to pi,
								// so the negative branch never runs.
								if ( tmpAngle > GetLimitationAngle() )
								{
									float threshold;
									switch( GetLimitationAngleMode() )
									{
									case eLimitationAngleMode.eLimitationAngleMode_Disable:
										// Reached only for a child that is not collided, and eases
										// halfway: limit 0.5 and angle 1.0 give 0.75.
										threshold = Mathf.Lerp( GetLimitationAngle(), tmpAngle, 0.5f );
										break;
									default:
									case eLimitationAngleMode.eLimitationAngleMode_Standard:
										threshold = GetLimitationAngle();
										break;
									case eLimitationAngleMode.eLimitationAngleMode_ExceptCollide:
										if ( msbADJointChild.IsCollided() == false )
										{
											threshold = GetLimitationAngle();
										}
										else
										{
											// A collided child under ExceptCollide is capped at
											// pi/4 instead of the configured limit, e.g. an angle
											// of 1.2 becomes about 0.785.
											threshold = Mathf.Min( tmpAngle, (float)Math.PI * 0.25f );
										}
										break;
									}

									if ( angle < 0.0f )
									{
										angle = -threshold;
									}
									else
									{
										angle = threshold;
									}
								}
							}

							// 57.29578 converts radians to degrees, as AngleAxis expects.
							rotation = Quaternion.AngleAxis(57.29578f * angle, vec);
							
							if ( bAnimBlend )
							{
								Quaternion tmp = rotation;
								
								// With blending, the turn is pulled toward the parent node's local
								// rotation by the blend ratio.
								rotation = Quaternion.Slerp( tmp, finalAD_HIE_CALC2.m_HierarchyNode.GetTransform().localRotation, GetAnimBlendRatio() );
							}
							// The turn is composed onto the parent's rotation, and the child
							// matrix is rebuilt afterwards so it follows the turned parent.
							finalAD_HIE_CALC2.m_Rotation *= rotation;
							finalAD_HIE_CALC2.MakeMatrix();
							
							if ( bEnableIKLinkStretch || msbADJointChild.IsIKLinkStretch() )/* Dirty断念用 */
							{
								finalAD_HIE_CALC.m_ScaleOfDistance = len2 / len;
							}
							
							finalAD_HIE_CALC.MakeMatrix();
						}
					}
				}
			}
		}
		
		/*! @brief	Meigeに行列とクォータニオンを書き込みます。*/
		public void Flush()
		{
			// The blend test is made once for all joints; a ratio of 1e-6 or less counts as no
			// blending.
			bool isAnimationBlend = IsAnimationBlend();
			
			for ( int i = 0; i < GetJointNum(); ++i )
			{
				MsbADJoint msbADJoint = GetJoint( i );
				
				msbADJoint.Flush( isAnimationBlend );
			}
			
			// Clears the fresh-start flag even when DoWork has not run.
			m_bStartFromScratch = false;
		}
	}
}
