/*
 * Draws sets of polylines as ribbons of quads inside one EffectMeshBuffer, either one handed in
 * from outside or one added to the same GameObject. AddBuffer allocates a PolyLineBuffer, and its
 * Line objects write positions, widths, UVs and colors into shared flat arrays and set dirty
 * flags. UpdateMesh runs as the mesh buffer's on-will-render hook, turns dirty lines into two
 * vertices per point and uploads them. Update mirrors each buffer's enabled state every frame and
 * switches the component off when nothing is enabled; enabling a PolyLineBuffer switches it back
 * on.
 */
using UnityEngine;
using System.Collections;

namespace Galvitia
{
	/// <summary>
	/// ポリラインの描画を行うMonoBehaviour
	/// </summary>
	public class PrimPolyLineBuffer : MonoBehaviour
	{	//	=====================================================================
		#region Constants
		/// <summary>
		/// Set once, either by SetExternalMeshBuffer before Setup or by Setup itself; any later
		/// external buffer is ignored.
		/// </summary>
		private EffectMeshBuffer			m_EffectMeshBuffer;		//	ライン描画用のバッファ
		/// <summary>
		/// True when Setup created the mesh buffer here, so ClearExternalMeshBuffer leaves it
		/// alone.
		/// </summary>
		protected bool						m_MeshBufferIsSelf;
		/// <summary>
		/// Lets Setup run only once, so the render hook is added only once.
		/// </summary>
		protected bool						m_SetupIsEnd;

		/// <summary>
		/// Only the starting capacity of the active list; an ArrayList grows past it.
		/// </summary>
		const int MAX_ACTIVE_MESHBUFFER	= 32;
		#endregion
		//	バッファリスト
		protected ArrayList m_PolyLineBufferList		= new ArrayList();
		//	現在活動中のバッファリスト
		protected ArrayList m_activePolyLineBufferList	= new ArrayList(MAX_ACTIVE_MESHBUFFER);
		//---------------------------------------------------------------------
		//	外部からBufferを渡してもらった場合
		public void SetExternalMeshBuffer( EffectMeshBuffer meshBuffer )
		{
			// The first non-null buffer is taken only while none is set, so call this before Start
			// or the first AddBuffer.
			if( m_EffectMeshBuffer == null && meshBuffer != null )
			{
				m_EffectMeshBuffer = meshBuffer;
			}
		}

		//	外部MeshBufferから切り離された場合
		public void ClearExternalMeshBuffer()
		{
			if( m_EffectMeshBuffer != null && !m_MeshBufferIsSelf )
			{
				// The hook and every sub buffer are removed so the shared mesh buffer no longer
				// draws these lines or calls into this component.
				m_EffectMeshBuffer.RemoveHook_OnWillRender( new EffectMeshBuffer.HookUpdate( this.UpdateMesh ));

				foreach( PolyLineBuffer buffer in m_PolyLineBufferList )
				{
					m_EffectMeshBuffer.RemoveBuffer( buffer.meshBuffer );
				}
				m_EffectMeshBuffer = null;
			}
		}

		//	=====================================================================
		//	ゲームオブジェクト破棄時の呼び出し
		private void OnDestroy()
		{
			ClearExternalMeshBuffer();
		}

		//	描画単位の変更検出
		public bool m_maxTriangleBufferChanged	{ get;set; }
		
		//---------------------------------------------------------------------
		//	=====================================================================
		//	描画フラグ
		//	Behaviour#enableがFalseの状態ではMonoBehaviorのイベント関数
		//	が呼ばれることがないため、MonoBehaviorと混同
		//	しないように注意が必要。
		public bool RenderFlg
		{
			// Maps to Behaviour.enabled, so false stops Update and with it the per-frame sync in
			// UpdateAlways.
			get{ return enabled; }
			set{ enabled = value; }
		}
		//---------------------------------------------------------------------
		//	=====================================================================
		public bool bufferChangeFlg { get;set; }

		private void Start()
		{
			Setup();
		}

		private void Setup()
		{
			if( m_SetupIsEnd ){ return; }

			// An external buffer set before this point is used as is; otherwise a Quads buffer is
			// added to this GameObject.
			if( m_EffectMeshBuffer == null && !m_MeshBufferIsSelf )
			{
				m_EffectMeshBuffer = gameObject.AddComponent<EffectMeshBuffer>();
				m_EffectMeshBuffer.m_MeshTopology = EffectMeshBuffer.Topology.Quads;
				m_MeshBufferIsSelf = true;
			}

			if( m_EffectMeshBuffer != null ){
				m_EffectMeshBuffer.AddHook_OnWillRender( new EffectMeshBuffer.HookUpdate( this.UpdateMesh ));
			}
			m_SetupIsEnd = true;
		}

		//	=====================================================================

		// 板ポリバッファの追加
		public virtual PolyLineBuffer AddBuffer(int lineNum, int pointNum)
		{
			// Calling Setup here lets AddBuffer run before Start has.
			Setup();

			PolyLineBuffer newBuffer		= new PolyLineBuffer();
			newBuffer.lines					= new PolyLineBuffer.Line[lineNum];
			// The per-point arrays are flat: line ln owns slots ln*pointNum through
			// ln*pointNum+pointNum-1.
			newBuffer.positions				= new Vector3[lineNum * pointNum];
			newBuffer.widths				= new float[lineNum * pointNum];
			newBuffer.UVs					= new Vector2[lineNum * pointNum];
			newBuffer.UWidths				= new float[lineNum * pointNum];
			newBuffer.colors				= new Color[lineNum * pointNum];
			newBuffer.lineNum				= lineNum;
			newBuffer.pointNum				= pointNum;
			newBuffer.parent				= this;
			// The new buffer's m_enabled is already false, so this changes nothing; it is drawn
			// only after the caller sets enabled to true.
			newBuffer.enabled				= false;

			m_PolyLineBufferList.Add( newBuffer );

			bufferChangeFlg					= true;

			// Two vertices per point, one on each side of the line, and four indices per segment
			// quad; for example, 2 lines of 3 points need 12 vertices and 16 indices.
			newBuffer.meshBuffer		= m_EffectMeshBuffer.AddBuffer( lineNum * pointNum * 2, lineNum * (pointNum - 1) * 4 );

			//線分の面インデックスバッファを更新する。
			int index = 0;
			int idxCount = 0;
			for (int ln = 0; ln < lineNum; ln++)
			{
				newBuffer.lines[ln]			= new PolyLineBuffer.Line();
				newBuffer.lines[ln].parent	= newBuffer;
				// This equals ln*pointNum because idxCount advances pointNum times per line.
				newBuffer.lines[ln].topPointIdx	= idxCount;

				for (int pt = 0; pt < pointNum - 1; pt++)
				{
					newBuffer.meshBuffer.indices[index++] = idxCount * 2;
					newBuffer.meshBuffer.indices[index++] = idxCount * 2 + 1;
					newBuffer.meshBuffer.indices[index++] = idxCount * 2 + 3;
					newBuffer.meshBuffer.indices[index++] = idxCount * 2 + 2;

					idxCount++;
				}
				// Skipping each line's last point keeps the next line's first quad from joining
				// onto this line's end.
				idxCount++;	//	線をまたぐ時は面を繋げない
			}

			// Every line is marked dirty so the first UpdateMesh writes all vertices, UVs and
			// colors.
			newBuffer.UpdatePositions();
			newBuffer.UpdateWidths();
			newBuffer.UpdateUVs();
			newBuffer.UpdateColors();
			newBuffer.meshBuffer.UpdateIndices();

			return newBuffer;
		}


		// 板ポリバッファの削除
		public virtual void RemoveBuffer(PolyLineBuffer lineBuffer)
		{
			if( m_EffectMeshBuffer == null ){ return; }
			if( lineBuffer == null ){ return; }

			// Disabling first takes the buffer off the active list; a buffer not found in the list
			// is only disabled.
			lineBuffer.enabled				= false;

			int idx							= m_PolyLineBufferList.IndexOf( lineBuffer );

			if( idx >= 0 )
			{
				m_EffectMeshBuffer.RemoveBuffer( lineBuffer.meshBuffer );

				lineBuffer.meshBuffer = null;
				m_PolyLineBufferList.RemoveAt( idx );
			}
		}

		//	活動中バッファへの登録
		internal void AddActiveBufferList( PolyLineBuffer meshBuffer )
		{
			m_activePolyLineBufferList.Add( meshBuffer );
		}
		//	削除
		internal void RemoveActiveBufferList( PolyLineBuffer meshBuffer )
		{
			m_activePolyLineBufferList.Remove( meshBuffer );
		}

		//	=====================================================================
		//　Meshの更新
		private void UpdateMesh()
		{
			// An empty list returns before Camera.current is read.
			if (m_PolyLineBufferList.Count == 0)
			{
				return;
			}

			// Camera.current is the camera about to draw, so Eye ribbons face whichever camera
			// renders; when it is null nothing is updated.
			Camera cam = Camera.current;
			if( cam == null )
			{
				return;
			}

			//	カメラの向きベクトル
			Vector4 cameraR2 = cam.worldToCameraMatrix.GetRow(2);
			// Row 2 of the world-to-camera matrix is the camera's z axis expressed in world space.
			Vector3 cameraVec = new Vector3(cameraR2.x, cameraR2.y, cameraR2.z);

			Vector3 dirQuad;
			Vector3 addQuadPosition;

			for (int bufCnt = 0; bufCnt < m_PolyLineBufferList.Count; bufCnt++)
			{
				PolyLineBuffer polyBuffer = m_PolyLineBufferList[bufCnt] as PolyLineBuffer;
				if (polyBuffer == null)
				{
					continue;
				}

				EffectMeshBuffer.MeshBuffer buffer = polyBuffer.meshBuffer;
				if (buffer == null)
				{
					continue;
				}

				if (polyBuffer.enabled == true)
				{
					for (int lineCnt = 0; lineCnt < polyBuffer.lineNum; lineCnt++)
					{
						PolyLineBuffer.Line drawLine = polyBuffer.GetLine(lineCnt);

						Vector3 outsideDir;
						// This direction is crossed with each segment to get the ribbon's width
						// direction; any unlisted value falls back to Eye.
						switch (drawLine.outerElement)
						{
							default:
							case eOuterElement.Eye:
								outsideDir = cameraVec;
								break;

							case eOuterElement.X:
								outsideDir = Vector3.right;
								break;

							case eOuterElement.Y:
								outsideDir = Vector3.up;
								break;

							case eOuterElement.Z:
								outsideDir = Vector3.forward;
								break;
						}

						//　Positionの更新
						if (drawLine.isDirtyPositions == true || drawLine.outerElement == eOuterElement.Eye)
						{
							for (int pointCnt = 0; pointCnt < polyBuffer.pointNum; pointCnt++)
							{
								// Each point takes its direction from the segment to the next
								// point; the last point reuses the segment before it.
								if (pointCnt < polyBuffer.pointNum - 1)
								{
									//	次の点から現在への向きベクトルを算出
									dirQuad = drawLine.GetPosition(pointCnt) - drawLine.GetPosition(pointCnt + 1);
								}
								else
								{
									//	末尾からその１つ前への向きベクトルを算出
									dirQuad = drawLine.GetPosition(pointCnt - 1) - drawLine.GetPosition(pointCnt);
								}
								//	現在向きと外向きの外積で幅方向を出す
								dirQuad = Vector3.Cross(dirQuad, outsideDir);
								// If a segment is parallel to the outside direction or its two
								// points coincide, the cross product is zero and Normalize returns
								// zero, so both vertices fall on the point.
								dirQuad = Vector3.Normalize(dirQuad);

								// Half the width goes to each side; a width of 2 puts the vertices
								// 1 unit either side of the point.
								addQuadPosition = dirQuad * drawLine.GetWidth(pointCnt) / 2.0f;

								//	現在位置を挟み込むように伸ばす
								buffer.vertices[(lineCnt * polyBuffer.pointNum + pointCnt) * 2]
									= drawLine.GetPosition(pointCnt) + addQuadPosition;
								buffer.vertices[(lineCnt * polyBuffer.pointNum + pointCnt) * 2 + 1]
									= drawLine.GetPosition(pointCnt) - addQuadPosition;
							}

							drawLine.isDirtyPositions = false;

							// This is called inside the line loop, so each changed line makes its
							// own UpdateVertices call.
							buffer.UpdateVertices();
						}

						//　UVの更新
						if (drawLine.isDirtyUVs == true)
						{
							// Vertex 2k gets the point's UV and vertex 2k+1 gets the UV shifted by
							// the U width, along U when reversed and along V otherwise. For
							// example, UV (0.5,0) with U width 1 gives (0.5,1) normally and
							// (1.5,0) when reversed.
							if (polyBuffer.m_UVReverse)
							{
								for (int pointCnt = 0; pointCnt < polyBuffer.pointNum; pointCnt++)
								{
									buffer.UVs[(lineCnt * polyBuffer.pointNum 
										+ pointCnt) * 2] = drawLine.GetUV(pointCnt);
									buffer.UVs[(lineCnt * polyBuffer.pointNum 
										+ pointCnt) * 2 + 1] 
										= drawLine.GetUV(pointCnt) + Vector2.right * drawLine.GetUWidth(pointCnt);
								}
							}
							else
							{
								for (int pointCnt = 0; pointCnt < polyBuffer.pointNum; pointCnt++)
								{
									buffer.UVs[(lineCnt * polyBuffer.pointNum + pointCnt) * 2]
										= drawLine.GetUV(pointCnt);
									buffer.UVs[(lineCnt * polyBuffer.pointNum + pointCnt) * 2 + 1]
										= drawLine.GetUV(pointCnt) + Vector2.up * drawLine.GetUWidth(pointCnt);
								}
							}

							drawLine.isDirtyUVs = false;

							buffer.UpdateUVs();
						}

						//　Colorの更新
						if (drawLine.isDirtyColors == true)
						{
							// Both side vertices of a point share its color.
							for (int pointCnt = 0; pointCnt < polyBuffer.pointNum; pointCnt++)
							{
								buffer.colors[(lineCnt * polyBuffer.pointNum + pointCnt) * 2]
									= drawLine.GetColor(pointCnt);
								buffer.colors[(lineCnt * polyBuffer.pointNum + pointCnt) * 2 + 1]
									= drawLine.GetColor(pointCnt);
							}

							drawLine.isDirtyColors = false;

							buffer.UpdateColors();
						}
					}

					// An enabled buffer is drawn whether or not anything changed this call.
					buffer.enabled = true;
				}
				else
				{
					buffer.enabled = false;
				}
			}
		}

		/// <summary>
		/// Runs from Update each frame: it copies each PolyLineBuffer's enabled flag onto its mesh
		/// buffer and counts the enabled ones.
		/// </summary>
		void UpdateAlways()
		{
			int pendingBufferNum = 0;
			for (int bufCnt = 0; bufCnt < m_PolyLineBufferList.Count; bufCnt++)
			{
				PolyLineBuffer polyBuffer = m_PolyLineBufferList[bufCnt] as PolyLineBuffer;
				if (polyBuffer == null)
				{
					continue;
				}

				EffectMeshBuffer.MeshBuffer buffer = polyBuffer.meshBuffer;
				if (buffer == null)
				{
					continue;
				}

				if (polyBuffer.enabled == true)
				{
					pendingBufferNum++;
					buffer.enabled = true;
				}
				else
				{
					buffer.enabled = false;
				}
			}

			// With nothing enabled the component turns itself off; PolyLineBuffer.enabled turns it
			// back on through RenderFlg.
			if (pendingBufferNum == 0)
			{
				RenderFlg = false;
			}
		}
		//	=====================================================================
		/// <summary>
		/// ライン単位のデータ
		/// </summary>
		public class PolyLineBuffer
		{
			internal PrimPolyLineBuffer		parent;
			/// <summary>
			/// Null after RemoveBuffer; both update loops skip such buffers.
			/// </summary>
			internal EffectMeshBuffer.MeshBuffer	meshBuffer;
			/// <summary>
			/// Chooses whether the second vertex of each point is offset along U or along V.
			/// </summary>
			public bool m_UVReverse = false;

			internal Line[] lines;				//線の配列
			internal Vector3[] positions;		//線の座標配列
			internal float[] widths;			//線の頂点の厚さ配列
			internal Vector2[] UVs;				//線のUV配列
			internal float[] UWidths;			//線の頂点のU幅配列
			internal Color[] colors;			//線の頂点の色配列
			internal int lineNum;				//線の数
			internal int pointNum;				//1本の線の座標点の数

			//---------------------------------------------------------------------
			/// <summary>
			/// 指定された線を取得する
			/// 線ごとに位置、幅、UV、色情報を取得して設定する場合に使用
			/// </summary>
			/// <param name="lineIdx"></param>
			public Line GetLine(int lineIdx)
			{
				// There is no range check; lineIdx must be below lineNum.
				return( lines[lineIdx] );
			}

			//---------------------------------------------------------------------
			public void Remove()
			{}
			//	=================================================================
			/// <summary>
			///　すべての線の位置を更新
			/// </summary>
			public void UpdatePositions()
			{
				for( int i = 0; i < lineNum; ++i )
				{
					// Only flags are set here; the vertices are rebuilt in the next UpdateMesh.
					lines[i].isDirtyPositions = true;
				}
			}
			//	=================================================================
			/// <summary>
			///　すべての線の頂点の厚さを更新
			/// </summary>
			public void UpdateWidths()
			{
				for (int i = 0; i < lineNum; ++i)
				{
					// Widths are read only while positions are rebuilt, so a width change shows
					// once positions are dirty or on Eye lines.
					lines[i].isDirtyWidths = true;
				}
			}
			//	=================================================================
			/// <summary>
			///　すべての線のUVを更新
			/// </summary>
			public void UpdateUVs()
			{
				for (int i = 0; i < lineNum; ++i)
				{
					lines[i].isDirtyUVs = true;
				}
			}
			//	=================================================================
			/// <summary>
			///　すべての線の色更新
			/// </summary>
			public void UpdateColors()
			{
				for (int i = 0; i < lineNum; ++i)
				{
					lines[i].isDirtyColors = true;
				}
			}
			//	=================================================================
			public void Minimize()
			{
			}
			//---------------------------------------------------------------------
			private bool		m_enabled;
			public bool enabled
			{
				get {
					return m_enabled;
				}
				set {
					// Setting the same value does nothing, so repeated enables add no duplicates
					// to the active list.
					if( m_enabled == value ){ return; }
					m_enabled = value;

					if( m_enabled )
					{
						// Turns the parent component back on in case UpdateAlways switched it off.
						parent.RenderFlg = true;
						parent.AddActiveBufferList( this );
					}else{
						parent.RemoveActiveBufferList( this );
					}
					parent.m_maxTriangleBufferChanged = true;
					// Positions, widths and colors are marked dirty, but UVs are not.
					UpdatePositions();
					UpdateWidths();
					UpdateColors();
				}
			}
			//---------------------------------------------------------------------
			/// <summary>
			/// 線単位の幅・色・位置などを保持するクラス
			/// </summary>
			public class Line
			{
				internal PrimPolyLineBuffer.PolyLineBuffer parent;
				/// <summary>
				/// Index of this line's first point in the parent's flat arrays.
				/// </summary>
				public int topPointIdx;
				internal bool					isDirtyPositions;
				internal bool					isDirtyWidths;
				internal bool					isDirtyUVs;
				internal bool					isDirtyColors;
				/// <summary>
				/// The axis crossed with each segment; it starts as Eye, the first enum value.
				/// </summary>
				public eOuterElement			outerElement;
				
				//---------------------------------------------------------------------
				/// <summary>
				/// 指定した座標点の位置を変更する
				/// </summary>
				/// <param name="pos">位置</param>
				/// <param name="pointIdx">指定する座標点のIndex</param>
				public void
				SetPosition(
					Vector3 pos,
					int							pointIdx)
				{
					// pointIdx is not checked against pointNum, so a value at or past pointNum
					// writes into the next line's slots.
					parent.positions[topPointIdx + pointIdx]	= pos;
					isDirtyPositions							= true;
				}

				/// <summary>
				/// 指定した座標点の位置情報を返す
				/// </summary>
				/// <param name="pointIdx">指定する座標点のIndex</param>
				/// <returns></returns>
				public Vector3
				GetPosition(
					int					pointIdx)
				{
					return( parent.positions[topPointIdx + pointIdx] );
				}
				//---------------------------------------------------------------------
				/// <summary>
				/// 指定した座標点の幅を変更する
				/// </summary>
				/// <param name="width"></param>
				/// <param name="pointIdx"></param>
				public void
				SetWidth(
					float				width,
					int					pointIdx)
				{
					parent.widths[topPointIdx + pointIdx]		= width;
					isDirtyWidths								= true;
				}

				/// <summary>
				///　指定した座標点の幅を返す
				/// </summary>
				/// <param name="pointIdx"></param>
				/// <returns></returns>
				public float
				GetWidth(
					int					pointIdx)
				{
					return(parent.widths[topPointIdx + pointIdx]);
				}
				//---------------------------------------------------------------------
				/// <summary>
				/// 指定した座標点のUVを変更する
				/// </summary>
				/// <param name="uv"></param>
				/// <param name="uWidth"></param>
				/// <param name="pointIdx"></param>
				public void
				SetUV(
					Vector2		uv,
					float				uWidth,
					int					pointIdx)
				{
					parent.UVs[topPointIdx + pointIdx]			= uv;
					// The U width is stored per point and later offsets the second vertex's UV.
					parent.UWidths[topPointIdx + pointIdx]		= uWidth;
					isDirtyUVs									= true;
				}

				/// <summary>
				///　指定した座標点のUV座標を返す
				/// </summary>
				/// <param name="pointIdx"></param>
				/// <returns></returns>
				public Vector2
				GetUV(
					int					pointIdx)
				{
					return(parent.UVs[topPointIdx + pointIdx]);
				}

				/// <summary>
				/// 指定した座標点のU幅を返す
				/// </summary>
				/// <param name="pointIdx"></param>
				/// <returns></returns>
				public float
				GetUWidth(
					int					pointIdx)
				{
					return(parent.UWidths[topPointIdx + pointIdx]);
				}
				//---------------------------------------------------------------------
				/// <summary>
				/// 指定した座標点の色を変更する
				/// </summary>
				/// <param name="color"></param>
				/// <param name="pointIdx"></param>
				public void
				SetColor(
					Color				color,
					int					pointIdx)
				{
					parent.colors[topPointIdx + pointIdx]		= color;
					isDirtyColors								= true;
				}

				/// <summary>
				///　指定した座標点の色を返す
				/// </summary>
				/// <param name="pointIdx"></param>
				/// <returns></returns>
				public Color
				GetColor(
					int					pointIdx)
				{
					return( parent.colors[topPointIdx + pointIdx] );
				}
			}
		}

		/// <summary>
		/// Eye uses the camera's z axis, while X, Y and Z use the world axes, as the direction
		/// crossed with each segment.
		/// </summary>
		public enum eOuterElement
		{
			Eye,
			X,
			Y,
			Z,
		}

		//---------------------------------------------------------------------
		//	=====================================================================
		private void Update()
		{
			// Runs only while the component is enabled.
			UpdateAlways();
		}

		private void OnWillRenderObject()
		{
		}
	}
}
