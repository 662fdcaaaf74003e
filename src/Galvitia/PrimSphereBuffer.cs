/*
 * Draws whole or partial spheres as grids of quads inside one EffectMeshBuffer, either supplied
 * from outside or added to this GameObject. AddBuffer sizes a mesh buffer for rows of horizontal
 * vertices and builds its quad indices once. After that, the SphereBuffer's public fields describe
 * scale, angle ranges, the UV rectangle and colors. Update calls UpdateMesh every frame, which
 * rebuilds whatever the dirty flags mark for each enabled SphereBuffer and switches the component
 * off when none is enabled. Enabling a SphereBuffer switches it back on.
 */
using UnityEngine;
using System.Collections;

namespace Galvitia
{
	/// <summary>
	/// 光球のMonoBehaviour
	/// </summary>
	public class PrimSphereBuffer : MonoBehaviour
	{

		/// <summary>
		/// Taken from SetExternalMeshBuffer before Setup runs, or else created by Setup.
		/// </summary>
		private EffectMeshBuffer		m_EffectMeshBuffer;		//	光球描画用のバッファ
		protected bool					m_MeshBufferIsSelf;	

		const int MAX_ACTIVE_MESHBUFFER								= 32;

		protected ArrayList m_SphereBufferList						= new ArrayList();
		protected ArrayList m_activeSphereBufferList				= new ArrayList( MAX_ACTIVE_MESHBUFFER );
		//---------------------------------------------------------------------
		// バッファを外部からもらった場合
		public void SetExternalMeshBuffer( EffectMeshBuffer meshBuffer )
		{
			// Ignored once a buffer is set, so this must come before Start or the first AddBuffer.
			if( m_EffectMeshBuffer == null && meshBuffer != null )
			{
				m_EffectMeshBuffer = meshBuffer;
			}
		}

		// 外部MeshBufferから切り離された場合
		public void ClearExternalMeshBuffer()
		{
			// A buffer this component created itself is left alone.
			if( m_EffectMeshBuffer != null && !m_MeshBufferIsSelf )
			{
				foreach( SphereBuffer buffer in m_SphereBufferList )
				{
					m_EffectMeshBuffer.RemoveBuffer( buffer.meshBuffer );
				}
				m_EffectMeshBuffer = null;
			}
		}

		public bool m_maxTriangleBufferChanged	{ get;set; }

		//	=====================================================================
		//	ゲームオブジェクト破棄時の呼び出し
		private void OnDestroy()
		{
			ClearExternalMeshBuffer();
		}
		//	=================================================================
		//	描画フラグ
		//	Behaviour#enableがFalseの状態ではMonoBehaviorのイベント関数
		//	が呼ばれることがないため、MonoBehaviorと混同
		//	しないように注意が必要。
		public bool RenderFlg
		{
			get{ return enabled; }
			set{ enabled = value; }
		}
		//---------------------------------------------------------------------
		public bool bufferChangeFlg { get;set; }

		//	=====================================================================
		private void Start()
		{
			Setup();
		}

		private void Setup()
		{
			// The null and m_MeshBufferIsSelf checks mean repeated calls create only one buffer;
			// no render hook is added, since UpdateMesh runs from Update.
			if( m_EffectMeshBuffer == null && !m_MeshBufferIsSelf )
			{
				m_EffectMeshBuffer = gameObject.AddComponent<EffectMeshBuffer>();
				m_EffectMeshBuffer.m_MeshTopology = EffectMeshBuffer.Topology.Quads;
				m_MeshBufferIsSelf = true;
			}
		}

		//	=====================================================================
		//	描画対象の登録・指定
		public virtual SphereBuffer AddBuffer(int holyzonVtxNum, int verticalDivideNum)
		{
			Setup();
			SphereBuffer newBuffer		= new SphereBuffer();
			newBuffer.holyzonVtxNum		= holyzonVtxNum;
			newBuffer.verticalDivideNum	= verticalDivideNum;
			newBuffer.parent			= this;
			newBuffer.enabled			= false;

			m_SphereBufferList.Add( newBuffer );

			newBuffer.UpdatePositions();
			newBuffer.UpdateUVs();
			newBuffer.UpdateColors();

			bufferChangeFlg = true;

			// verticalDivideNum+2 rows of holyzonVtxNum vertices, with one four-index quad between
			// neighbors in adjacent rows; holyzonVtxNum 5 and verticalDivideNum 2 give 20 vertices
			// and 48 indices.
			newBuffer.meshBuffer			= m_EffectMeshBuffer.AddBuffer(holyzonVtxNum * (verticalDivideNum + 2), (holyzonVtxNum - 1) * (verticalDivideNum + 1) * 4);
			//メッシュバッファのインデックスバッファを更新する。

			int idx						= 0;

			for (int pt_vert = 0; pt_vert < verticalDivideNum + 1; ++pt_vert)
			{
				int vertTopPoint_N	= holyzonVtxNum * (pt_vert);
				int vertTopPoint_N1	= holyzonVtxNum * (pt_vert + 1);

				// The last column does not join back to the first, so a full ring has a separate
				// seam column with its own UVs.
				for (int pt_holyzon = 0; pt_holyzon < holyzonVtxNum - 1; ++pt_holyzon)
				{
					//	隣接する2段の頂点で四角形を組む
					newBuffer.meshBuffer.indices[idx++]	= (vertTopPoint_N + pt_holyzon);
					newBuffer.meshBuffer.indices[idx++]	= (vertTopPoint_N1 + pt_holyzon);
					newBuffer.meshBuffer.indices[idx++]	= (vertTopPoint_N1 + pt_holyzon + 1);
					newBuffer.meshBuffer.indices[idx++]	= (vertTopPoint_N + pt_holyzon + 1);
				}
			}

			newBuffer.meshBuffer.UpdateIndices();
			return newBuffer;
		}

		//	=====================================================================
		//	描画対象の登録削除
		public virtual void RemoveBuffer( SphereBuffer sphereBuffer )
		{
			if( m_EffectMeshBuffer == null ){ return; }
			
			// Disabled first so it leaves the active list; a buffer not found in the list is only
			// disabled.
			sphereBuffer.enabled = false;

			int idx = m_SphereBufferList.IndexOf( sphereBuffer );
			if( idx >= 0 )
			{
				m_EffectMeshBuffer.RemoveBuffer( sphereBuffer.meshBuffer );
				sphereBuffer.meshBuffer = null;
				m_SphereBufferList.RemoveAt( idx );
			}
		}

		//	活動中バッファへの登録
		internal void AddActiveBufferList( SphereBuffer meshBuffer )
		{
			m_activeSphereBufferList.Add( meshBuffer );
		}
		// 削除
		internal void RemoveActiveBufferList( SphereBuffer meshBuffer )
		{
			m_activeSphereBufferList.Remove( meshBuffer );
		}

		private void UpdateMesh()
		{
			// An empty list returns without switching the component off.
			if (m_SphereBufferList.Count == 0)
			{
				return;
			}

			int pendingBufferNum = 0;

			//　頂点情報更新
			for (int bufCnt = 0; bufCnt < m_SphereBufferList.Count; bufCnt++)
			{
				SphereBuffer tmpSphereBuffer = m_SphereBufferList[bufCnt] as SphereBuffer;
				if (tmpSphereBuffer == null)
				{
					continue;
				}

				EffectMeshBuffer.MeshBuffer buffer = tmpSphereBuffer.meshBuffer;
				if (buffer == null)
				{
					continue;
				}

				if (tmpSphereBuffer.enabled == true)
				{
					//回転コンポーネント.
					Quaternion rotateComp = Quaternion.Euler(tmpSphereBuffer.m_Rotation);

					for (int pt_vert = 0; pt_vert < tmpSphereBuffer.verticalDivideNum + 2; pt_vert++)
					{
						// The row parameter runs from 0 on the first row to 1 on the last; with
						// verticalDivideNum 2, the rows get 0, 1/3, 2/3 and 1.
						float tmpTimeY				= (float)pt_vert / (float)(tmpSphereBuffer.verticalDivideNum + 1);

						float tmpAngleY				= Mathf.Lerp(tmpSphereBuffer.m_VerticalStartAngle,
																tmpSphereBuffer.m_VerticalEndAngle,
																tmpTimeY);
						// The vertical angle becomes an index into CircleVertexBase.m_Vertices,
						// looked up once per row.
						int tmpPtrVerticalAngleY	= CircleVertexBase.GetIndexFromAngle(tmpAngleY);

						for (int pt_holyzon = 0; pt_holyzon < tmpSphereBuffer.holyzonVtxNum; ++pt_holyzon)
						{
							// The column parameter reaches 1 on the last column, so that column
							// lands exactly on m_HorizonEndAngle.
							float tmpTimeXZ						= (float)pt_holyzon / (float)(tmpSphereBuffer.holyzonVtxNum - 1);
							int otm_idx							= pt_vert * tmpSphereBuffer.holyzonVtxNum + pt_holyzon;

							// Dirty flags are tested for every vertex but cleared only after all
							// rows are done.
							if (tmpSphereBuffer.isDirtyPositions == true)
							{
								float tmpAngleXZ= Mathf.Lerp(tmpSphereBuffer.m_HorizonStartAngle,
															tmpSphereBuffer.m_HorizonEndAngle, tmpTimeXZ);

								int tmpPtrHorizonAngleXZ = CircleVertexBase.GetIndexFromAngle(tmpAngleXZ);

								// The vertical entry's x scales the horizontal entry into a ring
								// and its y sets the ring's height; each axis is then multiplied
								// by m_Scale.
								buffer.vertices[otm_idx].x	= CircleVertexBase.m_Vertices[tmpPtrHorizonAngleXZ].y
											* CircleVertexBase.m_Vertices[tmpPtrVerticalAngleY].x * tmpSphereBuffer.m_Scale.x;
								buffer.vertices[otm_idx].y	= CircleVertexBase.m_Vertices[tmpPtrVerticalAngleY].y
															* tmpSphereBuffer.m_Scale.y;
								buffer.vertices[otm_idx].z	= CircleVertexBase.m_Vertices[tmpPtrHorizonAngleXZ].x
											* CircleVertexBase.m_Vertices[tmpPtrVerticalAngleY].x * tmpSphereBuffer.m_Scale.z;

								// The rotation from m_Rotation, as Euler degrees, is applied
								// before the offset by m_Position.
								buffer.vertices[otm_idx] = rotateComp * buffer.vertices[otm_idx] + tmpSphereBuffer.m_Position;
							}

							if (tmpSphereBuffer.isDirtyUVs == true)
							{
								float tmpU, tmpV;
								// Normally U follows the column parameter and V follows the row
								// parameter, and reversing swaps them. With the default rect,
								// column 2 of 5 on row 1 of verticalDivideNum 2 gives UV (0.5,
								// 1/3).
								if (tmpSphereBuffer.m_UVReverse)
								{
									tmpU = tmpSphereBuffer.m_UVRect.width * tmpTimeY;
									tmpV = tmpSphereBuffer.m_UVRect.height * tmpTimeXZ;
								}
								else
								{
									tmpU = tmpSphereBuffer.m_UVRect.width * tmpTimeXZ;
									tmpV = tmpSphereBuffer.m_UVRect.height * tmpTimeY;
								}

								buffer.UVs[otm_idx].x		= tmpSphereBuffer.m_UVRect.x;
								buffer.UVs[otm_idx].y		= tmpSphereBuffer.m_UVRect.y;
								buffer.UVs[otm_idx].x		= tmpSphereBuffer.m_UVRect.x + tmpU;
								buffer.UVs[otm_idx].y		= tmpSphereBuffer.m_UVRect.y + tmpV;
							}

							//　Colorの更新
							if (tmpSphereBuffer.isDirtyColors == true)
							{
								Color tmpHolyzonColor		= Color.Lerp(tmpSphereBuffer.m_ColorStartVertical,
													tmpSphereBuffer.m_ColorEndVertical, tmpTimeY);
								Color tmpHorizonColor		= Color.Lerp(tmpSphereBuffer.m_ColorStartHorizon,
																tmpSphereBuffer.m_ColorEndHorizon, tmpTimeXZ);
								//ブレンド
								buffer.colors[otm_idx]		= tmpHolyzonColor * tmpHorizonColor;
							}
						}
					}

					// Each array is uploaded once per buffer and its flag is cleared, so an
					// unchanged buffer costs no upload.
					if (tmpSphereBuffer.isDirtyPositions == true)
					{
						buffer.UpdateVertices();
						tmpSphereBuffer.isDirtyPositions	= false;
					}

					if (tmpSphereBuffer.isDirtyUVs == true)
					{
						buffer.UpdateUVs();
						tmpSphereBuffer.isDirtyUVs			= false;
					}

					if (tmpSphereBuffer.isDirtyColors == true)
					{
						buffer.UpdateColors();
						tmpSphereBuffer.isDirtyColors		= false;
					}
					pendingBufferNum++;
					buffer.enabled = true;

				}
				else
				{
					buffer.enabled = false;
				}
			}

			// With nothing enabled the component turns itself off so Update stops;
			// SphereBuffer.enabled turns it back on.
			if (pendingBufferNum == 0)
			{
				RenderFlg = false;
			}
		}
		//=====================================================================
		void Update()
		{
			UpdateMesh();
		}

		//	=====================================================================
		/// <summary>
		/// 光球を描画するためのパラメーターのクラス。
		/// </summary>
		[System.Serializable]
		public class SphereBuffer
		{
			internal PrimSphereBuffer		parent;
			internal EffectMeshBuffer.MeshBuffer	meshBuffer;
			/// <summary>
			/// AddBuffer sized the mesh buffer and its indices from these two values.
			/// </summary>
			internal int					holyzonVtxNum, verticalDivideNum;
			internal bool					isDirtyPositions, isDirtyUVs, isDirtyColors;

			/// <summary>
			/// Changes to these public fields show only after UpdatePositions, UpdateUVs or
			/// UpdateColors sets the matching flag.
			/// </summary>
			public Vector3					m_Position,m_Rotation;

			public Vector3					m_Scale				= Vector3.one * 100.0f;				//	スケール
			/// <summary>
			/// Only the end angle is initialized here, so the start angle is 0 and the default
			/// range is 0 to 360.
			/// </summary>
			public float					m_HorizonStartAngle,	m_HorizonEndAngle		= 360.0f;		//	開始終了角度
			/// <summary>
			/// Likewise, the start angle is 0 and the default vertical range is 0 to 180.
			/// </summary>
			public float					m_VerticalStartAngle,	m_VerticalEndAngle		= 180.0f;		//	開始終了角度
			//			矩形UV設定
			public Rect						m_UVRect			= Rect.MinMaxRect(0, 0, 1, 1);	//UV
			public	bool					m_UVReverse		= false;
			//			色設定
			public Color					m_ColorStartHorizon	= Color.white;	//頂点色
			public Color					m_ColorEndHorizon		= Color.white;	//頂点色
			public Color					m_ColorStartVertical	= Color.white;	//頂点色
			public Color					m_ColorEndVertical	= Color.white;	//頂点色

			//---------------------------------------------------------------------
			/// <summary>
			/// 位置更新
			/// </summary>
			public void UpdatePositions()
			{
				isDirtyPositions = true;
			}
			/// <summary>
			/// UV更新
			/// </summary>
			public void UpdateUVs()
			{
				isDirtyUVs = true;
			}
			/// <summary>
			/// 色更新
			/// </summary>
			public void UpdateColors()
			{
				isDirtyColors = true;
			}
			//---------------------------------------------------------------------
			//	描画フラグ
			private bool		m_enabled;
			public bool enabled
			{
				get {
					return m_enabled;
				}
				set {
					// Setting the same value does nothing; enabling turns the parent component
					// back on and adds this buffer to the active list.
					if( m_enabled == value ){ return; }
					m_enabled = value;

					if( m_enabled )
					{
						parent.RenderFlg = true;
						parent.AddActiveBufferList( this );
					}else{
						parent.RemoveActiveBufferList( this );
					}
					parent.m_maxTriangleBufferChanged = true;
					// Positions and colors are marked dirty, but UVs are not.
					UpdatePositions();
					UpdateColors();
				}
			}
		}	//public	class SphereBuffer
	}
} //namespace Galvitia
