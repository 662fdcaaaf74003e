/*
 * Places a wall-mounted room object on one of two walls, chosen by its grid coordinates, and keeps
 * its facing, footprint and placement marker in step with that wall. SetGridPosition clamps a
 * coordinate that reaches the floor size onto that wall edge. It turns the result into a tile
 * position, raised by the original coordinate's remainder. GetPosToSize and the facing test share
 * one rule: x at or past the floor width means direction R. CreateHitAreaModel builds the marker
 * quad once, and DestroyHitAreaModel frees it and restores m_Obj's offset.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 壁装飾コントローラー.
	/// </summary>
	public class RoomObjectCtrlWallDecoration : RoomObjectCtrlBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RoomObjectCtrlWallDecoration()
		{

		}

		/// <summary>
		/// フィールドグリッド座標での位置設定
		/// </summary>
		public override void SetGridPosition( int fgridx, int fgridy, int floorID )
		{
			int		i_worldx;
			int		i_worldy;
			bool	b_rchg = false;
			m_BlockData.SetPos( fgridx, fgridy );

			Vector2		pos;
			Vector2		size = RoomUtility.GetBlockSize( 1.0f, 1.0f );
			IVector3	bsize = m_Builder.GetFloorSize( m_FloorID );

			// Remainders are taken before clamping. For example, with a floor width of 4 and
			// fgridx 6, i_worldx is 2 and fgridx is then clamped to 4.
			i_worldx = (fgridx % bsize.x);
			i_worldy = (fgridy % bsize.y);

			b_rchg = false;

			if( fgridx >= bsize.x ){
				fgridx = bsize.x;
				b_rchg = true;
			}

			if( fgridy >= bsize.y ){
				fgridy = bsize.y;
				// When fgridy also reaches the depth, the flag is cleared, so the height offset
				// comes from i_worldy.
				b_rchg = false;
			}

			pos = RoomUtility.GridToTilePos( fgridx, fgridy );
			pos.y -= 0.25f;

			if ( b_rchg == true ){
				// Each wrapped step lifts the object by one block height along the wall.
				pos.y += size.y * i_worldx;
			}
			else {
				pos.y += size.y * i_worldy;
			}

			if ( m_OwnerTrs != null ){
				m_OwnerTrs.localPosition = new Vector3( pos.x, pos.y, 0.0f );
			}

			// fgridx can only be at or past bsize.x here after the clamp above, so R marks the
			// right-hand wall.
			CharacterDefine.eDir		dir = CharacterDefine.eDir.L;
			if ( fgridx >= bsize.x ){
				dir = CharacterDefine.eDir.R;
			}

			// The marker is mirrored only when the facing changes, with L using an x scale of -1.
			if ( dir != m_Dir ){
				SetDir( dir );
				if ( m_HitMarkObj != null ){
					if ( m_Dir == CharacterDefine.eDir.L ){
						m_HitMarkObj.transform.localScale = new Vector3( -1.0f, 1.0f, 1.0f );
					}
					else {
						m_HitMarkObj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
					}
				}
			}
			
			return;
		}

		/// <summary>
		/// 配置されるポジションを考慮したセルサイズの取得
		/// </summary>
		public override IVector2 GetPosToSize( int fchkposx, int fchkposy )
		{
			IVector2	size;
			IVector3	bsize = m_Builder.GetFloorSize( m_FloorID );
			CharacterDefine.eDir		dir = CharacterDefine.eDir.L;
			if ( fchkposx >= bsize.x ){
				dir = CharacterDefine.eDir.R;
			}

			// On the R wall the footprint is swapped, so a 2x1 default reports as 1x2.
			size = new IVector2( m_DefaultSizeX, m_DefaultSizeY );
			if ( dir != CharacterDefine.eDir.L ){
				size.x = m_DefaultSizeY;
				size.y = m_DefaultSizeX;
			}

			return size;
		}

		/// <summary>
		/// 配置できる範囲かどうかのチェック
		/// </summary>
		public override bool IsInRange( int gridX, int gridY, int fdir )
		{
			// Only the wall matching the current facing is checked, and the coordinate running
			// along the wall is replaced by the stored block position. Every other combination
			// returns false.
			if ( fdir == 2 ){
				if (( m_Dir == CharacterDefine.eDir.L )){
					IVector3	wsize = m_Builder.GetFloorSize( m_FloorID );
					if ( gridY >= wsize.y ){
						return base.IsInRange( gridX, m_BlockData.PosY, fdir );
					}
				}
			}
			else if ( fdir == 1 ){
				if ( m_Dir == CharacterDefine.eDir.R ){
					IVector3	wsize = m_Builder.GetFloorSize( m_FloorID );
					if ( gridX >= wsize.x ){
						return base.IsInRange( m_BlockData.PosX, gridY, fdir );
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 配置していいかどうかのHitカラー領域生成
		/// </summary>
		public override void CreateHitAreaModel( bool fhitcolor )
		{
			// The marker is built once, so a later call with a different fhitcolor keeps the first
			// colour until DestroyHitAreaModel runs.
			if ( m_HitMarkObj == null ){
				m_HitMarkObj = new GameObject( "HitMarkObj" );

				Mesh			mesh;
				MeshRenderer	mr;
				MeshFilter		mf;
				Vector2			blocksize = RoomUtility.GetBlockSize( 1.0f, 0.0f );

				m_HitMarkMtl = new Material( Shader.Find( "Room/GridLine" ) );
				if ( fhitcolor == true ){
					m_HitMarkMtl.SetColor( "_Color", RoomDefine.GRID_HIT_OK_COLOR );
				}
				else {
					m_HitMarkMtl.SetColor( "_Color", RoomDefine.GRID_HIT_NG_COLOR );
				}
				m_HitMarkMtl.renderQueue = 3010;

				mesh = new Mesh();
				mr = m_HitMarkObj.AddComponent<MeshRenderer>();
				mf = m_HitMarkObj.AddComponent<MeshFilter>();

				// This is a sheared quad. With sizes X=2 and Y=1 the corners are (0,0),
				// (-2bx,2by), (-2bx,4by) and (0,2by).
				mesh.vertices = new Vector3[]{
					new Vector3( 0.0f, blocksize.y * 0, 0.0f ), 
					new Vector3( -blocksize.x * m_DefaultSizeX, blocksize.y * m_DefaultSizeX, 0.0f ),	// 横幅の関係
					new Vector3( -blocksize.x * m_DefaultSizeX, blocksize.y * ( m_DefaultSizeY * 2 + m_DefaultSizeX ), 0.0f ), // 横幅影響あり
					new Vector3( 0.0f, blocksize.y * ( m_DefaultSizeY * 2 ), 0.0f )
					};

				mesh.triangles = new int[]{ 0, 1, 2, 0, 2, 3 };
				mesh.RecalculateBounds();
				mf.mesh = mesh;
				mr.sortingOrder = 9990;
				mr.material = m_HitMarkMtl;

				// The model is lifted while the marker exists, and DestroyHitAreaModel puts it
				// back.
				m_Obj.transform.localPosition = new Vector3( 0.0f, 0.1f, 0.0f );
				if ( m_Dir == CharacterDefine.eDir.L ){
					m_HitMarkObj.transform.localScale = new Vector3( -1.0f, 1.0f, 1.0f );
				}
				else {
					m_HitMarkObj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
				}

				// Passing false keeps the local scale just set, relative to this transform.
				m_HitMarkObj.transform.SetParent( this.transform, false );
			}
		}

		/// <summary>
		/// 移動判定の領域モデル破棄
		/// </summary>
		public override void DestroyHitAreaModel()
		{
			if ( m_HitMarkObj != null ){
				UnityEngine.Object.Destroy( m_HitMarkObj );
				m_HitMarkObj = null;

				UnityEngine.Object.Destroy( m_HitMarkMtl );
				m_HitMarkMtl = null;
			}
			// The offset is reset even when no marker existed.
			m_Obj.transform.localPosition = Vector3.zero;
		}
	}
}
