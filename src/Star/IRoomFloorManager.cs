/*
 * Manages one floor area of a room, in the Main or Sleep category: its floor sprite and optional
 * wall sprite, a grid of clickable hit tiles with hidden outline meshes, and a list of placed
 * objects ordered for drawing. CreateFloorManager copies the category's sizes and offsets and
 * picks a tint. CreateObject then builds the root and an empty sort list, SetFloor and optionally
 * SetWall assign sprites, and BuildUp positions them and calls TilingFloor to make the hit tiles.
 * Later steps use m_Root, m_Floor and the hit groups, so this order matters, and a wall must be
 * set before BuildUp to get wall tiles. AttachSortObject and DetachObject keep the list packed,
 * BuildSortingOrder sorts it and hands out sorting orders, and CheckCrossLine turns a segment
 * crossing the floor or wall outline into a grid coordinate.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
	public class IRoomFloorManager
	{
		//============================================================
		//!< タイルサイズ
		//============================================================
		private const int FLOOR_WALL_BLOCK_X = 0;
		private const int FLOOR_WALL_BLOCK_Y = 0;

		/// <summary>
		/// Collects every floor and wall hit-tile GameObject made by TilingFloor.
		/// </summary>
		private List<GameObject> m_TilingFloors = new List<GameObject>();
		/// <summary>
		/// Category of this area; it is appended to node names and passed as an int to every hit
		/// tile's grid info.
		/// </summary>
		public RoomFloorCateory.eCategory	m_Type;

		//== 敷居モデルの表示位置
		public float	m_PosX;
		/// <summary>
		/// Together with m_PosX, this becomes the root's local position in BuildUp.
		/// </summary>
		public float	m_PosY;
        /// <summary>
        /// X and Y count floor tiles along the two floor axes; Z is the wall height in tiles and
        /// extends both the move area and the wall tile ranges.
        /// </summary>
        public int		m_SizeX, m_SizeY, m_SizeZ;
		/// <summary>
		/// Added to the floor sprite's centred position; the wall offset is added on top of it for
		/// the wall sprite.
		/// </summary>
		public Vector2	m_RoomOffset;
		public Vector2	m_WallOffset;

		//============================================================
		//!< 敷居全体モデルのルート
		//============================================================
		GameObject		m_Root;

		//============================================================
		//!< 移動判定用ブロックのオフセット配置
		//============================================================
		private Vector2	m_BuildPosOffset;

		//============================================================
		//!< 敷居にハメ込むゲーム内リソース
		//============================================================
		RoomObjectMdlSprite	m_Floor;
		/// <summary>
		/// Optional: while null, BuildUp, TilingFloor, SetSortOrder and IsSetUp skip every wall
		/// step and no wall hit tiles or wall outline are built.
		/// </summary>
		RoomObjectMdlSprite	m_Wall;

		//============================================================
		//!< ライン表示用のオブジェクト
		//============================================================
		Material		m_RenderMaterial;
		/// <summary>
		/// Parent of the floor hit tiles; its world position is the origin that CheckCrossLine
		/// measures segments from.
		/// </summary>
		GameObject		m_HitTileGroup;
		GameObject		m_HitWallGroup;
		/// <summary>
		/// Closed outline of the floor diamond in group-local space: five points, the last
		/// repeating the first, so edge i runs from point i to point i+1.
		/// </summary>
		Vector3[]		m_HitTileLine;
		/// <summary>
		/// Grid corners matching the outline points index for index, so a crossing at fraction t of
		/// edge i maps to the same fraction between grid corners i and i+1.
		/// </summary>
		Vector2[]		m_HitTileGrid;
		/// <summary>
		/// Seven-point closed outline of the wall: along the back floor edges, up by the wall
		/// height, back along the top and down again; m_HitWallGrid holds the matching grid
		/// corners.
		/// </summary>
		Vector3[]		m_HitWallLine;
		Vector2[]		m_HitWallGrid;

		/// <summary>
		/// Tint given to the floor, the wall and every object attached to the sort list.
		/// </summary>
		Color	m_BasePer;

		//=====================================
		//!< 座標ソートリストクラス
		//=====================================
		public class RoomSortObject
		{
			//== 関連情報
			public RoomBlockData				m_Block;
			public RoomIso.IsoBounds			m_Box;
			public RoomIso.IsoNamedVerts		m_NameVert;
			public RoomIso.IsoVerts				m_Vert;
			//== ソート用キー
			public float	m_Key;
			public int		m_CompKey;
			//== オブジェクトのコントローラ情報
			public IRoomObjectControll	m_Object;

			//============================================================
			//!< コンストラクタ
			//============================================================
			public RoomSortObject(IRoomObjectControll pobj)
			{
				m_Object = pobj;
				m_NameVert = new RoomIso.IsoNamedVerts();
				m_Vert = new RoomIso.IsoVerts();
				// UpdateIsoBounds reads its position and size from this block data each time the
				// list is sorted.
				m_Block = pobj.BlockData;
				m_Box = new RoomIso.IsoBounds();
				// Computed at once so a newly attached object already has a key and bounds before
				// the first sort.
				UpdateIsoBounds();
			}

			//============================================================
			//!< アイソメ情報を更新
			//============================================================
			public void	UpdateIsoBounds()
			{
				// Link objects get 10000 so they sort after every normal object; others get (PosX
				// + PosY) / √2, e.g. PosX 2, PosY 3 gives about 3.54.
				float	fkey = 10000.0f;
				if(!m_Block.IsLinkObject()){
					fkey = 0.70710677118644f * m_Block.PosX
							+ 0.70710677118644f * m_Block.PosY;
				}

				//== キー生成
				m_Key = fkey;

				//============================================================
				m_NameVert.Make(m_Block.PosW, m_Block.SizeW);
				RoomIso.SpaceToIso(ref m_Vert.leftDown,  ref m_NameVert.leftDown);
				RoomIso.SpaceToIso(ref m_Vert.rightDown, ref m_NameVert.rightDown);
				RoomIso.SpaceToIso(ref m_Vert.backDown,  ref m_NameVert.backDown);
				RoomIso.SpaceToIso(ref m_Vert.frontDown, ref m_NameVert.frontDown);
				RoomIso.SpaceToIso(ref m_Vert.leftUp,    ref m_NameVert.leftUp);
				RoomIso.SpaceToIso(ref m_Vert.rightUp,   ref m_NameVert.rightUp);
				RoomIso.SpaceToIso(ref m_Vert.backUp,    ref m_NameVert.backUp);
				RoomIso.SpaceToIso(ref m_Vert.frontUp,   ref m_NameVert.frontUp);
				// The iso bounds take their x range from frontDown to backUp, their y range the
				// same way, and their h range from leftDown to rightDown; ListSort tests these
				// bounds for overlap.
				m_Box.Set(
						m_Vert.frontDown.x,
						m_Vert.backUp.x,
						m_Vert.frontDown.y,
						m_Vert.backUp.y,
						m_Vert.leftDown.h,
						m_Vert.rightDown.h
						);
			}
		}
		/// <summary>
		/// Live entries always sit packed in indices 0..m_EntryNum-1 because DetachObject shifts
		/// later entries down; m_MaxList is the array capacity, which grows in steps of 10.
		/// </summary>
		public RoomSortObject[]	m_List = null;
		public	int	m_MaxList;
		public	int	m_EntryNum;

		//============================================================
		//!< 基本カラーを取得
		//============================================================
		public Color GetBaseColor()
		{
			return m_BasePer;
		}

        /// <summary>
        /// Precondition: the category must be Main or Sleep, since any other value leaves pman null
        /// before its fields are assigned.
        /// </summary>
        public static IRoomFloorManager CreateFloorManager(RoomFloorCateory pcategory)
		{
			IRoomFloorManager	pman = null;
			switch(pcategory.m_Type){
			case RoomFloorCateory.eCategory.Main:
				pman = new IRoomFloorManager();
				pman.m_BasePer = Color.white;
			break;
			case RoomFloorCateory.eCategory.Sleep:
				pman = new IRoomFloorManager();
				// Sleep areas are drawn darker, with a slight blue bias (0.6, 0.6, 0.7).
				pman.m_BasePer = new Color(0.6f, 0.6f, 0.6f+0.1f);
			break;
			}
			pman.m_Type = pcategory.m_Type;
			pman.m_PosX = pcategory.m_PosX;
			pman.m_PosY = pcategory.m_PosY;
            pman.m_SizeX = pcategory.m_SizeX;
			pman.m_SizeY = pcategory.m_SizeY;
			pman.m_SizeZ = pcategory.m_SizeZ;
			pman.m_RoomOffset = pcategory.m_RoomOffset;
			pman.m_WallOffset = pcategory.m_WallOffset;
			return pman;
		}
		//============================================================
		//!< 敷居モデル全体のトップルートを返す
		//============================================================
		public GameObject GetRoot()
		{
			return m_Root;
		}

		/// <summary>
		/// Must run before CreateFloorNode, CreateWallNode, BuildUp and TilingFloor, which all
		/// parent nodes under m_Root; it also resets the sort list to 10 empty slots.
		/// </summary>
		public void	CreateObject(Transform pparent, bool fmakewall)
		{
			SetUpList();
			//== 親子構築
			m_Root = new GameObject("Floor"+m_Type);
			m_Root.transform.SetParent(pparent);

			//============================================================
			RoomFloorDebugInspect	pinspect = m_Root.AddComponent<RoomFloorDebugInspect>();
			pinspect.m_LinkFloor = this;
		}

		//============================================================
		//!< 敷居スペースを取得する
		//!< ここで取得する値に対して係数は考慮されていない
		//============================================================
		public void GetMoveArea(out IVector4 prect, out IVector2 psize, bool fcategory)
		{
			//== カテゴリーフラグ関係なく確保
			prect.x = 0;
			prect.y = 0;
			prect.z = m_SizeX;
			prect.w = m_SizeY;
			// The rect always spans the floor only, from (0, 0) to (SizeX, SizeY); with no flag
			// the size equals the floor size.
			psize.x = m_SizeX;
			psize.y = m_SizeY;

			//== カテゴリーフラグが立っているなら壁も追加
			if(fcategory){
				// With the flag the size also includes the wall depth: a 6×5 floor with Z 3 gives
				// rect (0,0,6,5) but size (9,8).
				psize.x += m_SizeZ;
				psize.y += m_SizeZ;

				prect.x = 0;
				prect.y = 0;
				prect.z = m_SizeX;
				prect.w = m_SizeY;
			}
		}

		//============================================================
		//!< 敷居サイズを取得する
		//============================================================
		public IVector3 GetMoveSize()
		{
			IVector3	vec;
			vec.x = m_SizeX;
			vec.y = m_SizeY;
			vec.z = m_SizeZ;
			return vec;
		}

		//============================================================
		//!< 移動判定用ブロックのオフセット配置を取得する
		//============================================================
		public Vector2 GetOffsetPos()
		{
			// Zero until BuildUp runs; afterwards it holds (m_PosX, m_PosY).
			return m_BuildPosOffset;
		}

		//============================================================
		//!< 敷居テクスチャ用ノードを構築する
		//============================================================
		public GameObject CreateFloorNode()
		{
			//== ゲームオブジェクトノードを生成
			GameObject	pinstnode = new GameObject("RoomFloor"+m_Type);
			// Passing false keeps the new node at zero local offset from the root rather than
			// preserving its world position.
			pinstnode.transform.SetParent(m_Root.transform, false);
			return pinstnode;
		}

		//============================================================
		//!< 配置されている家具の情報
		//!< 敷居
		//============================================================
		public void SetFloor(IRoomObjectControll pobj)
		{
			// The object must be a RoomObjectMdlSprite, as the cast yields null otherwise and the
			// tint call then fails.
			m_Floor = pobj as RoomObjectMdlSprite;
			m_Floor.SetBaseColor(m_BasePer);
		}

		//============================================================
		//!< 敷居情報を取得
		//============================================================
		public IRoomObjectControll GetFloor()
		{
			return m_Floor;
		}

		//============================================================
		//!< 敷居変更
		//============================================================
		public void ChangeFloor(IRoomObjectControll pobj)
		{
			if(m_Floor != null){
				// The replacement takes the old floor's local position, so it stays in place
				// without rerunning BuildUp.
				pobj.transform.localPosition = m_Floor.transform.localPosition;
				// The old floor is torn down through its own Destroy before its GameObject is
				// destroyed.
				m_Floor.Destroy();
				GameObject.Destroy(m_Floor.gameObject);
				m_Floor = null;
			}
			m_Floor = pobj as RoomObjectMdlSprite;
			m_Floor.SetBaseColor(m_BasePer);
		}

		//============================================================
		//!< 壁テクスチャ用ノードを構築する
		//============================================================
		public GameObject CreateWallNode()
		{
			//== ゲームオブジェクトノードを生成
			GameObject	pinstnode = new GameObject("RoomWall"+m_Type);
			pinstnode.transform.SetParent(m_Root.transform, false);
			return pinstnode;
		}

		//============================================================
		//!< 壁
		//============================================================
		public void SetWall(IRoomObjectControll pobj)
		{
			m_Wall = pobj as RoomObjectMdlSprite;
			m_Wall.SetBaseColor(m_BasePer);
		}

		//============================================================
		//!< 壁情報取得
		//============================================================
		public IRoomObjectControll GetWall()
		{
			return m_Wall;
		}


		//============================================================
		//!< 壁変更
		//============================================================
		public void ChangeWall(IRoomObjectControll pobj)
		{
			if(m_Wall != null){
				pobj.transform.localPosition = m_Wall.transform.localPosition;
				m_Wall.Destroy();
				GameObject.Destroy(m_Wall.gameObject);
			}
			// As with the floor, the replacement inherits the old wall's local position and
			// receives the base tint.
			m_Wall = pobj as RoomObjectMdlSprite;
			m_Wall.SetBaseColor(m_BasePer);
		}

		//============================================================
		//!< 敷居構築成功の有無
		//============================================================
		public bool	IsSetUp()
		{
			// The floor must be set; the wall is checked only when one exists.
			bool	fret = m_Floor.IsAvailable();
			if(m_Wall != null){
				fret &= m_Wall.IsAvailable();
			}

			return fret;
		}

		//============================================================
		//!< 指定のグループ
		//============================================================
		public void BuildUp(int fgroupno)
		{
			Vector3	pos;


			//============================================================
			Vector2	ptmpup = Vector2.zero;
			// Block-space positions of the diamond's four corners: up at the origin, right at
			// (SizeX,0), down at (SizeX,SizeY), left at (0,SizeY).
			Vector2	ptmpright = RoomUtility.GetBlockSize(m_SizeX, 0.0f);
			Vector2	ptmpdown = RoomUtility.GetBlockSize(m_SizeX, m_SizeY);
			Vector2	ptmpleft = RoomUtility.GetBlockSize(0.0f, m_SizeY);
			Vector2	poffsetpos;
			float	fuse;

			// The centre lies midway between the up and down corners in y and between the left and
			// right corners in x.
			poffsetpos.y = (ptmpdown.y + ptmpup.y) * 0.5f;
			poffsetpos.x = (ptmpleft.x + ptmpright.x) * 0.5f;
			// fuse is the y step of one block along X; floor and wall sprites are both lowered by
			// it.
			fuse = RoomUtility.GetBlockSize(1.0f, 0.0f).y;
			m_BuildPosOffset = Vector2.zero;


			//== 配置位置反映
			pos = Vector3.zero;
			pos.x += m_PosX;
			pos.y += m_PosY;
			// The root carries the area's placement, so the sprites and hit tiles below use local
			// coordinates.
			m_Root.transform.localPosition = pos;

			//== 敷居の描画
			m_Floor.SetSortingOrder(0.0f, RoomUtility.GetFloorLayer(fgroupno));
			pos = poffsetpos;
			pos.x += m_RoomOffset.x;
			pos.y += m_RoomOffset.y - fuse;
			m_Floor.gameObject.transform.localPosition = pos;

			//== 敷居の壁描画
			if(m_Wall != null){
				pos = Vector3.zero;
				pos.x += (m_WallOffset.x + poffsetpos.x + m_RoomOffset.x);
				pos.y += (m_WallOffset.y + poffsetpos.y + m_RoomOffset.y - fuse);
				m_Wall.gameObject.transform.localPosition = pos;
				m_Wall.GetComponent<IRoomObjectControll>().SetSortingOrder(0.0f, RoomUtility.GetWallLayer(fgroupno));
			}

			//== 移動可能判定整合用としてオフセットを取っておく
			m_BuildPosOffset.x = m_PosX;
			m_BuildPosOffset.y = m_PosY;
			Vector2	pofs = m_BuildPosOffset;
			pofs.x -= m_PosX;
			pofs.y -= m_PosY;
			TilingFloor(pofs);
		}
		//============================================================
		//!< グループ退避
		//============================================================
		public void SetSortOrder(float forderz)
		{
			// The floor sprite and floor hit tiles share forderz; wall pieces use forderz + 3.
			// Needs BuildUp first, since the hit groups are made there.
			m_Floor.transform.localPosZ(forderz);
			m_HitTileGroup.transform.localPosZ(forderz);
			if(m_Wall != null){
				m_Wall.transform.localPosZ(forderz+3.0f);
				m_HitWallGroup.transform.localPosZ(forderz+3.0f);
			}
		}

		//============================================================
		//!< 敷居家具、壁掛け(敷居アイム)の破棄
		//============================================================
		public void	Destroy()
		{
			// Calls each sprite's own Destroy, clears the tile list and drops the references to
			// floor, wall and root.
			if(m_Wall != null){
				m_Wall.Destroy();
			}
			if(m_Floor != null){
				m_Floor.Destroy();
			}
			m_TilingFloors.Clear();
			m_Wall = null;
			m_Floor = null;
			m_Root = null;
		}

		//============================================================
		//!< グリッド表示関連
		//============================================================
		public void	SetGridView(RoomBuilder.eEditObject fedit, bool fview)
		{
			switch(fedit){
			case RoomBuilder.eEditObject.Floor:
				// Unity's object-to-bool test skips this before TilingFloor has run or after the
				// group is destroyed; other edit kinds are ignored.
				if(m_HitTileGroup){
					Renderer[]	prenderers = m_HitTileGroup.GetComponentsInChildren<Renderer>();
					for(int i=0;i<prenderers.Length;i++){
						prenderers[i].enabled = fview;
					}
				}
			break;
			case RoomBuilder.eEditObject.Wall:
				if(m_HitWallGroup){
					Renderer[]	prenderers = m_HitWallGroup.GetComponentsInChildren<Renderer>();
					for(int i=0;i<prenderers.Length;i++){
						prenderers[i].enabled = fview;
					}
				}
			break;
			default:
			break;
			}
		}

		//============================================================
		//!< ヒットオブジェクト生成
		//============================================================
		public void	TilingFloor(Vector2 foffset)
		{
			//== 全体のルートを作成
			m_HitTileGroup = new GameObject("HitTileGroup");
			// Parented with false, so the group sits at the root's origin.
			m_HitTileGroup.transform.SetParent(m_Root.transform, false);
			// One material from the Room/GridLine shader is shared by every outline renderer built
			// below.
			m_RenderMaterial = new Material(Shader.Find("Room/GridLine"));

			int	width, height;
			GameObject	pwork;
			// upsrc is one block step along X; a step along Y uses the mirrored (-upsrc.x,
			// upsrc.y).
			Vector2	upsrc = RoomUtility.GetBlockSize(1, 0);

			//============================================================
			m_HitTileLine = new Vector3[] 
			{
				new Vector3(0, 0, 0),
				new Vector3(upsrc.x * m_SizeX, upsrc.y * m_SizeX, 0),
				new Vector3(upsrc.x * m_SizeX - upsrc.x * m_SizeY, upsrc.y * m_SizeX + upsrc.y * m_SizeY, 0),
				new Vector3(-upsrc.x * m_SizeY, upsrc.y * m_SizeY, 0),
				new Vector3(0, 0, 0),
			};
			// Example with SizeX 2, SizeY 1 and upsrc (a,b): outline
			// (0,0),(2a,2b),(a,3b),(-a,b),(0,0) against grid (0,0),(2,0),(2,1),(0,1),(0,0).
			m_HitTileGrid = new Vector2[]
			{
				new Vector2(0, 0),
				new Vector2(m_SizeX, 0),
				new Vector2(m_SizeX, m_SizeY),
				new Vector2(0, m_SizeY),
				new Vector2(0, 0),
			};

			//============================================================
			for(height=0;height<m_SizeY;++height){
				for(width=0;width<m_SizeX;++width){
					pwork = new GameObject("F_"+width+"_"+height);
					// The tile's position is set before parenting with false, so that position
					// becomes its local offset under HitTileGroup.
					BuildFloorCollider(pwork, foffset, width, height);
					pwork.transform.SetParent(m_HitTileGroup.transform, false);
					m_TilingFloors.Add(pwork);
				}
			}

			//============================================================
			if(m_Wall != null){
				// Each wall tile is 2·upsrc.y tall, so the outline rises by that times SizeZ.
				float	wallh = upsrc.y * 2.0f * m_SizeZ;
				m_HitWallLine = new Vector3[]
				{
					new Vector3(-upsrc.x * m_SizeY, upsrc.y * m_SizeY, 0),
					new Vector3(upsrc.x * m_SizeX - upsrc.x * m_SizeY, upsrc.y * m_SizeX + upsrc.y * m_SizeY, 0),
					new Vector3(upsrc.x * m_SizeX, upsrc.y * m_SizeX, 0),
					new Vector3(upsrc.x * m_SizeX, upsrc.y * m_SizeX + wallh, 0),
					new Vector3(upsrc.x * m_SizeX - upsrc.x * m_SizeY, upsrc.y * m_SizeX + upsrc.y * m_SizeY + wallh, 0),
					new Vector3(-upsrc.x * m_SizeY, upsrc.y * m_SizeY + wallh, 0),
					new Vector3(-upsrc.x * m_SizeY, upsrc.y * m_SizeY, 0),
				};
				// Wall cells are addressed outside the floor: one wall uses y from SizeY to
				// SizeY+SizeZ, the other x from SizeX to SizeX+SizeZ.
				m_HitWallGrid = new Vector2[]
				{
					new Vector2(0, m_SizeY),
					new Vector2(m_SizeX, m_SizeY),
					new Vector2(m_SizeX, 0),
					new Vector2(m_SizeX+m_SizeZ, 0),
					new Vector2(m_SizeX+m_SizeZ, m_SizeY+m_SizeZ),
					new Vector2(0, m_SizeY+m_SizeZ),
					new Vector2(0, m_SizeY),
				};

				m_HitWallGroup = new GameObject("HitWallGroup");
				m_HitWallGroup.transform.SetParent(m_Root.transform, false);

				// Wall along the X edge: every x across the floor, with y counting wall rows above
				// SizeY.
				for(width = 0; width < m_SizeX; width++)
				{
					for(height = m_SizeY; height < m_SizeY + m_SizeZ; height++)
					{
						pwork = new GameObject("W_"+width+"_"+height);
						BuildWallCollider(pwork, true, foffset, width, height);
						pwork.transform.SetParent(m_HitWallGroup.transform, false);
						m_TilingFloors.Add(pwork);
					}
				}

				// Wall along the Y edge, walked from y = SizeY-1 down to 0, with x counting wall
				// rows beyond SizeX.
				for(height = m_SizeY - 1; height >= 0; height--)
				{
					for(width = m_SizeX; width < m_SizeX + m_SizeZ; width++)
					{
						pwork = new GameObject("W_"+width+"_"+height);
						BuildWallCollider(pwork, false, foffset, width, height);
						pwork.transform.SetParent(m_HitWallGroup.transform, false);
						m_TilingFloors.Add(pwork);
					}
				}
			}
		}

		/// <summary>
		/// Builds one floor tile: a diamond MeshCollider for picking plus a hidden outline mesh on
		/// the same object.
		/// </summary>
		private void	BuildFloorCollider(GameObject pobj, Vector2 foffset, int fpointx, int fpointy)
		{
			//== メッシュデータ
            MeshCollider mesh;
            Mesh	mesh1;

			Vector3[]	vertices = new Vector3[4];
			Color32[]	vcolor = new Color32[4];

			//== たいるのメッシュ
			int[]		triangles = new int[6];

			Vector2	psize = RoomUtility.GetBlockSize(1, 0);

			//================================
			// コライダー生成
			//================================
			mesh = (MeshCollider)pobj.AddComponent<MeshCollider>();
			mesh1 = new Mesh();
			// Put on the OneFloor layer, separate from the OneWall tiles.
			pobj.layer = LayerMask.NameToLayer("OneFloor");
			RoomHitObject	pinfo = pobj.AddComponent<RoomHitObject>();
			// Stores the cell coordinates and category, so a hit can be mapped back to its grid
			// cell.
			pinfo.SetGridInfo(fpointx, fpointy, (int)m_Type);

			// Diamond centred on the tile origin: top, left, right and bottom points, all at z -1.
			vertices[0] = new Vector3(0, psize.y, -1.0f);
			vertices[1] = new Vector3(-psize.x, 0,  -1.0f);
			vertices[2] = new Vector3( psize.x, 0,  -1.0f);
			vertices[3] = new Vector3(0, -psize.y,   -1.0f);
			vcolor[0] = new Color32(255, 255, 255, 255);
			vcolor[1] = new Color32(255, 255, 255, 255);
			vcolor[2] = new Color32(255, 255, 255, 255);
			vcolor[3] = new Color32(255, 255, 255, 255);
			// Two triangles, 0-2-1 and 1-2-3, split the diamond along its left-right diagonal.
			triangles[0] = 0;
			triangles[1] = 2;
			triangles[2] = 1;
			triangles[3] = 1;
			triangles[4] = 2;
			triangles[5] = 3;
			mesh1.vertices = vertices;
			mesh1.SetIndices(triangles, MeshTopology.Triangles, 0);
			mesh1.colors32 = vcolor;
			mesh1.RecalculateBounds();
			mesh.sharedMesh = mesh1;

			//================================
			//!< 座標
			//================================
			Vector2	pos = RoomUtility.GridToTilePos(fpointx, fpointy);
			// The grid cell's tile position plus the offset, which BuildUp passes as zero.
			pos += foffset;
			pobj.transform.position = pos;


			//================================
			//!< ライン生成
			//================================
			MeshFilter	filter;
			MeshRenderer	renderer;
			int	[]	indices;
			mesh1 = new Mesh();
			indices = new int[5];
			// Line strip 0,1,3,2,0 walks the rim top, left, bottom, right and back to top, reusing
			// the collider's vertices.
			indices[0] = 0;
			indices[1] = 1;
			indices[2] = 3;
			indices[3] = 2;
			indices[4] = 0;
			filter = pobj.AddComponent<MeshFilter>();
			renderer = pobj.AddComponent<MeshRenderer>();
			mesh1.vertices = vertices;
			mesh1.colors32 = vcolor;
			mesh1.SetIndices(indices, MeshTopology.LineStrip, 0);
			filter.mesh = mesh1;
			renderer.material = m_RenderMaterial;
			// Outlines start hidden; SetGridView turns them on.
			renderer.enabled = false;
		}
		/// <summary>
		/// Builds one wall tile, a parallelogram leaning right when fside is true or left
		/// otherwise, with a collider and a hidden outline.
		/// </summary>
		private void BuildWallCollider(GameObject pobj, bool fside, Vector2 foffset, int fpointx, int fpointy)
		{
			//== メッシュデータ
			MeshCollider mesh;
			Mesh	mesh1;
			RoomHitObject pinfo;
			Vector2 ptmppos;
			Vector2 psize = RoomUtility.GetBlockSize(1, 0);
			Vector3[]	vertices = new Vector3[4];
			Color32[]	vcolor = new Color32[4];
			int[]		triangles = new int[6];

			pobj.layer = LayerMask.NameToLayer("OneWall");

			mesh = (MeshCollider)pobj.AddComponent<MeshCollider>();
			mesh1 = new Mesh();
			pinfo = pobj.AddComponent<RoomHitObject>();
			pinfo.SetGridInfo(fpointx, fpointy, (int)m_Type);

			// The X-side wall starts at the tile position of (x, SizeY) and moves up one tile
			// height per row.
			if(fside){
				//======================================================
				//!< 座標位置を移動させる
				//======================================================
				ptmppos = RoomUtility.GridToTilePos(fpointx, m_SizeY);
				// Each row above SizeY lifts the tile by 2·psize.y; e.g. y = SizeY + 2 lifts it by
				// 4·psize.y.
				ptmppos.y += psize.y*2.0f * (fpointy-m_SizeY);

				// Vertical parallelogram three half-tiles tall, slanting toward +x.
				vertices[0] = new Vector3(0, -psize.y + 2.0f*psize.y, -1.0f);
				vertices[1] = new Vector3(psize.x, 2.0f * psize.y,  -1.0f);
				vertices[2] = new Vector3(0,  -psize.y,  -1.0f);
				vertices[3] = new Vector3(psize.x,   0,   -1.0f);
				triangles[0] = 0;
				triangles[1] = 1;
				triangles[2] = 2;
				triangles[3] = 1;
				triangles[4] = 3;
				triangles[5] = 2;
			}else{
				//======================================================
				//!< 座標位置を移動させる
				//======================================================
				ptmppos = RoomUtility.GridToTilePos(m_SizeX, fpointy);
				// The Y-side wall starts at the tile position of (SizeX, y) and rises by 2·psize.y
				// for each row beyond SizeX.
				ptmppos.y += psize.y*2.0f * (fpointx-m_SizeX);

				// Same shape mirrored toward -x.
				vertices[0] = new Vector3(0, -psize.y + 2.0f*psize.y, -1.0f);
				vertices[1] = new Vector3(-psize.x, 2.0f * psize.y,  -1.0f);
				vertices[2] = new Vector3(0,  -psize.y,  -1.0f);
				vertices[3] = new Vector3(-psize.x,   0,   -1.0f);
				// The winding is mirrored to match the flipped vertices.
				triangles[0] = 0;
				triangles[1] = 2;
				triangles[2] = 1;
				triangles[3] = 1;
				triangles[4] = 2;
				triangles[5] = 3;
			}

			//プレーン移動
			ptmppos += foffset;
			// Set before parenting, so this becomes the local position under HitWallGroup.
			pobj.transform.position = ptmppos;

			vcolor[0] = new Color32(255, 255, 255, 255);
			vcolor[1] = new Color32(255, 255, 255, 255);
			vcolor[2] = new Color32(255, 255, 255, 255);
			vcolor[3] = new Color32(255, 255, 255, 255);

			mesh1.vertices = vertices;
			mesh1.SetIndices(triangles, MeshTopology.Triangles, 0);
			mesh1.RecalculateBounds();
			mesh.sharedMesh = mesh1;





			//================================
			//!< ライン生成
			//================================
			MeshFilter	filter;
			MeshRenderer	renderer;
			int	[]	indices;
			mesh1 = new Mesh();
			indices = new int[5];
			indices[0] = 0;
			indices[1] = 1;
			indices[2] = 3;
			indices[3] = 2;
			indices[4] = 0;
			filter = pobj.AddComponent<MeshFilter>();
			renderer = pobj.AddComponent<MeshRenderer>();
			mesh1.vertices = vertices;
			mesh1.colors32 = vcolor;
			mesh1.SetIndices(indices, MeshTopology.LineStrip, 0);
			filter.mesh = mesh1;
			renderer.material = m_RenderMaterial;
			renderer.enabled = false;
		}

		//============================================================
		//!< グリッド情報が当たっているライン
		//============================================================
		public bool		CheckLineCross(Vector3 fstpt1, Vector3 fedpt1, Vector3 fstpt2, Vector3 fedpt2)
		{
			float	f1, f2, f3, f4;
			// f1 and f2 give which side of segment 2 each end of segment 1 falls on; f3 and f4 do
			// the reverse. Only x and y are used.
			f1 = (fstpt2.x - fedpt2.x) * (fstpt1.y - fstpt2.y) + (fstpt2.y - fedpt2.y) * (fstpt2.x - fstpt1.x);
			f2 = (fstpt2.x - fedpt2.x) * (fedpt1.y - fstpt2.y) + (fstpt2.y - fedpt2.y) * (fstpt2.x - fedpt1.x);
			f3 = (fstpt1.x - fedpt1.x) * (fstpt2.y - fstpt1.y) + (fstpt1.y - fedpt1.y) * (fstpt1.x - fstpt2.x);
			f4 = (fstpt1.x - fedpt1.x) * (fedpt2.y - fstpt1.y) + (fstpt1.y - fedpt1.y) * (fstpt1.x - fedpt2.x);
			// Opposite signs on both tests mean the segments properly cross; touching or collinear
			// cases give zero and count as no crossing.
			return f3 * f4 < 0 && f1 * f2 < 0;
		}
		/// <summary>
		/// Projects fpoint onto the line through fstpt and fedpt, writing the foot point into x and
		/// y and the fraction along the line into z.
		/// </summary>
		public void		CalcLineToPerpendicular(ref Vector3 pans, Vector3 fpoint, Vector3 fstpt, Vector3 fedpt)
		{
			Vector3	vec1 = fedpt - fstpt;
			Vector3	vec2 = fpoint - fstpt;
			// a is the dot product over the squared length: 0 at fstpt, 1 at fedpt, outside 0..1
			// beyond the ends.
			float	a = (vec1.x * vec2.x + vec1.y * vec2.y) / (vec1.x * vec1.x + vec1.y * vec1.y);
			pans.x = fstpt.x + vec1.x * a;
			pans.y = fstpt.y + vec1.y * a;
			pans.z = a;
		}
		/// <summary>
		/// Linear interpolation between two grid corners; e.g. 0.5 between (2,0) and (2,1) gives
		/// (2,0.5).
		/// </summary>
		public Vector2	CalcGridPos(float fpoint, Vector2 fst, Vector2 fend)
		{
			Vector2	pans = Vector2.zero;
			pans.x = (fend.x - fst.x) * fpoint + fst.x;
			pans.y = (fend.y - fst.y) * fpoint + fst.y;
			return pans;
		}

		/// <summary>
		/// Finds the first outline edge the segment crosses, in outline order, and writes the
		/// matching grid cell into pout; the wall outline is used when fcategory is set, so that
		/// needs a wall.
		/// </summary>
		public bool	CheckCrossLine(ref IVector3 pout, Vector3 fstartpt, Vector3 fendpt, bool fcategory)
		{
			int	i, e;
			Vector3	panspt = Vector3.zero;

			// Both points are raised by 0.35 in y before testing.
			fstartpt.y += 0.35f;
			fendpt.y += 0.35f;

			if(fcategory){
				e = m_HitWallLine.Length-1;
				// The wall case also subtracts HitTileGroup's position: both groups start at the
				// root's origin and SetSortOrder moves them only in z, which the crossing test
				// ignores.
				fstartpt -= m_HitTileGroup.transform.position;
				fendpt -= m_HitTileGroup.transform.position;
				for(i=0;i<e;++i){
					if(CheckLineCross(fstartpt, fendpt, m_HitWallLine[i], m_HitWallLine[i+1])){
						// The grid fraction comes from the foot of the end point on the crossed
						// edge, not from the exact crossing point.
						CalcLineToPerpendicular(ref panspt, fendpt, m_HitWallLine[i], m_HitWallLine[i+1]);
						Vector2 pgrid = CalcGridPos(panspt.z, m_HitWallGrid[i], m_HitWallGrid[i+1]);
						// Truncated to int; e.g. a 4×4 floor crossed at t 0.5 on edge 1 gives
						// (4,2).
						pout.x = (int)pgrid.x;
						pout.y = (int)pgrid.y;
						pout.z = 0;
						return true;
					}
				}
			}else{
				e = m_HitTileLine.Length-1;
				fstartpt -= m_HitTileGroup.transform.position;
				fendpt -= m_HitTileGroup.transform.position;
				for(i=0;i<e;++i){
					if(CheckLineCross(fstartpt, fendpt, m_HitTileLine[i], m_HitTileLine[i+1])){
						CalcLineToPerpendicular(ref panspt, fendpt, m_HitTileLine[i], m_HitTileLine[i+1]);
						Vector2	pgrid = CalcGridPos(panspt.z, m_HitTileGrid[i], m_HitTileGrid[i+1]);
						pout.x = (int)pgrid.x;
						pout.y = (int)pgrid.y;
						pout.z = 0;
						return true;
					}
				}
			}
			// No edge crossed: pout is left as passed in.
			return false;
		}
		//============================================================
		//!< オブジェクト個数取得
		//============================================================
		public int GetObjectListNum()
		{
			return m_EntryNum;
		}

		//============================================================
		//!< ハンドル取得
		//============================================================
		public IRoomObjectControll GetIndexToHandle(int findex)
		{
			// findex must be below m_EntryNum, since slots past it are null.
			return m_List[findex].m_Object;
		}

		//============================================================
		//!< リスト管理領域を作る
		//============================================================
		public void SetUpList()
		{
			// Does not reset m_EntryNum.
			m_List = new RoomSortObject[10];
			m_MaxList = 10;
		}

		//============================================================
		//!< ソート用の配列に追加
		//============================================================
		public void AttachSortObject(IRoomObjectControll pobj, int fcompkey)
		{
			int	i;
			bool	factive = false;
			int	findex = 0;
			// Takes the first null slot, which is m_EntryNum while the list stays packed; an
			// object already in the list is not checked for and gets a second entry.
			for(i=0;i<m_MaxList;++i){
				if(m_List[i] == null){
					findex = i;
					factive = true;
					break;
				}
			}
			// When full, capacity grows by 10 with entries copied in order and the new entry goes
			// at m_EntryNum, the old capacity.
			if(!factive){
				RoomSortObject[]	plist = new RoomSortObject[m_MaxList+10];
				for(i=0;i<m_MaxList;++i){
					plist[i] = m_List[i];
				}
				m_List = null;
				m_List = plist;
				m_MaxList += 10;
				findex = m_EntryNum;
			}
			m_List[findex] = new RoomSortObject(pobj);
			m_List[findex].m_CompKey = fcompkey;
			// Attached objects take the area's tint.
			pobj.SetBaseColor(m_BasePer);
			m_EntryNum++;
		}

		//============================================================
		//!< ソート用配列から削除
		//============================================================
		public void DetachObject(IRoomObjectControll pobj)
		{
			int	i;
			int	ftmp = -1;
			for(i=0;i<m_MaxList;++i){
				// Only the first entry holding pobj is removed; if none matches, nothing changes.
				if((m_List[i] != null) && m_List[i].m_Object == pobj){
					m_List[i] = null;
					ftmp = i;
					break;
				}
			}

			//============================================================
			//!< Nullにしたらクリアして前詰めをする
			//!< 詰まったら、前詰めをして最後尾を無にする
			//============================================================
			if(ftmp != -1){
				// Later entries shift down one slot and the old last slot is cleared: removing B
				// from [A,B,C] leaves [A,C,null].
				for(i=ftmp+1;i<m_EntryNum;++i){
					m_List[i-1] = m_List[i];
				}
				m_EntryNum--;
				m_List[m_EntryNum] = null;
			}
		}

		//============================================================
		//!< リストソート
		//============================================================
		private void ListSort()
		{
			int	i;
			bool	fend;

			//============================================================
			//!< 各オブジェクトの座標をアイソメ変換して情報の更新
			//============================================================
			for(i=0;i<m_EntryNum;++i){
				// Bounds are refreshed first so keys and boxes reflect current block positions.
				m_List[i].UpdateIsoBounds();
			}

			//============================================================
			//!< 奥＞手前にソート
			//============================================================
			int		j;
			RoomSortObject	pswap;
			// Exchange sort into ascending m_Key, with ties broken by ascending m_CompKey.
			for(i=0;i<m_EntryNum;++i){
				pswap = m_List[i];
				for(j=i+1;j<m_EntryNum;++j){
					if(pswap.m_Key > m_List[j].m_Key){
						pswap = m_List[j];
						m_List[j] = m_List[i];
						m_List[i] = pswap;
					}else if(pswap.m_Key == m_List[j].m_Key
							&& pswap.m_CompKey > m_List[j].m_CompKey){
						pswap = m_List[j];
						m_List[j] = m_List[i];
						m_List[i] = pswap;
					}
				}
			}

			//============================================================
			//!< 高さを考慮
			//============================================================
			int	floopcnt = 0;
			// Height pass: for each non-link entry, later non-link entries whose iso boxes overlap
			// it are checked. If the block chosen by GetFrontBlockCross is not the one at i, the
			// two swap and position i is rechecked.
			for(i=0;i<m_EntryNum;){
				pswap = m_List[i];
				if(pswap.m_Block.IsLinkObject()){
					floopcnt = 0;
					i++;
					continue;
				}

				//== 無限ループを回避させるため
				fend = false;
				for(j=i+1;j<m_EntryNum;++j){
					//== リンク中のものは除去
					if(m_List[j].m_Block.IsLinkObject()){
						continue;
					}

					//== アイソメキューブの重なりがあるかを確認
					int	fcross = RoomIso.GetIsoBoxCross(pswap.m_Box, m_List[j].m_Box);

					// Zero means the two iso boxes do not overlap.
					if(fcross != 0){
						//== 関連オブジェクトが存在しているかを確認
						RoomBlockData	pblock = RoomIso.GetFrontBlockCross(pswap.m_Block, m_List[j].m_Block, fcross);
						if(pblock != null){
							if(pswap.m_Block != pblock){
								pswap = m_List[j];
								m_List[j] = m_List[i];
								m_List[i] = pswap;
								fend = true;
							}
						}
					}
					//== 入れ替わっていた場合次のループに移行させる
					if(fend){
						break;
					}
				}

				if(!fend){
					i++;
					floopcnt = 0;
				}else{
					// floopcnt counts swaps in a row at position i; once floopcnt + i reaches
					// m_EntryNum, i moves on so overlapping objects cannot swap forever. E.g. with
					// 5 entries at i 3, the second swap advances.
					floopcnt++;
					if(floopcnt + i >= m_EntryNum){
						i++;
						floopcnt = 0;
					}
				}
			}
		}

		//============================================================
		//!< オブジェクトソート
		//============================================================
		public void BuildSortingOrder(int flayergroup, int forder)
		{
			ListSort();

			int	i;
			// Integer arithmetic before the float conversion: group 3 gives 1200.
			float	fspace = 4000 * flayergroup / 10;
			// Walks from the end, so larger keys get smaller orders. With forder 0 and group 1,
			// three entries get (10,400), (20,397), (30,394) from last to first.
			for(i=m_EntryNum-1;i>=0;i--){
				forder += 10;
				RoomBlockData	pblock = m_List[i].m_Block;
				if(!pblock.IsLinkObject()){
					if(pblock.RoomObject != null){
						pblock.RoomObject.SetSortingOrder(fspace, forder);
						pblock.RoomObject.LinkObjectParam(forder, fspace);
					}
				}
				// Link entries get no order but still consume a step of both forder and fspace.
				fspace -= 3.0f;
			}

			//== HitObject
			fspace = 4000 * flayergroup / 10;
			// The floor, wall and hit groups then go 3 above the base, e.g. 403 for group 1.
			fspace += 3.0f;
			SetSortOrder(fspace);
		}

		//============================================================
		//!< オブジェクト取得
		//============================================================
		public IRoomObjectControll GetObject(int findex)
		{
			return m_List[findex].m_Object;
		}

		//============================================================
		//!< 有効ハンドル数
		//============================================================
		public int GetFreeNum()
		{
			int	i;
			int	num = 0;
			for(i=0;i<m_EntryNum;i++){
				// Counts entries whose object reports IsAction.
				if(m_List[i].m_Object.IsAction()){
					num++;
				}
			}
			return num;
		}

		//============================================================
		//!< 対象のオブジェクトを取得
		//============================================================
		public IRoomObjectControll GetFreeObject(RoomObjectCtrlChara pchara, int fkeyindex=-1)
		{
			//========================================
			// スケジュールから特定のキーインデックス
			// が渡された場合はそのインデックスを
			// 返す
			//========================================
			int	i;
			// With no key, the first entry in list order whose object reports IsAction is
			// returned.
			if(fkeyindex < 0){
				for(i=0;i<m_EntryNum;i++){
					if(m_List[i].m_Object.IsAction()){
						return m_List[i].m_Object;
					}
				}
			}else if(fkeyindex < m_EntryNum ){
				// With a key below m_EntryNum, only that entry is checked.
				if(m_List[fkeyindex].m_Object.IsAction()){
					return m_List[fkeyindex].m_Object;
				}
			}
			// Null when nothing qualifies or the key is out of range.
			return null;
		}
	}
}
