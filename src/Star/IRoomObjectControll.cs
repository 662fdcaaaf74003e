/*
 * Base component for objects placed in the room scene. It holds the object's cached transform, its
 * RoomBlockData footprint, the owning RoomBuilder, its category and ID keys and its facing, and it
 * drives an optional IRoomObjectResource. Awake caches the transform and installs default handlers
 * in the direction callback and the two public delegates, which other code can later replace.
 * Prepare starts loading the resource; Update polls it every frame, marks the object available
 * once loading ends, and from then on calls UpdateObj. SetDir, GetPosToSize and GridStateBase swap
 * the default X and Y sizes whenever the facing is not L, so the footprint follows the rotation.
 * Many virtual members only return a fixed default or do nothing, for subclasses to override.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Star
{
	/// <summary>
	/// ここで定義したものがルームシーンのオブジェクトリソースコントロールシステムに合うことになる.
	/// </summary>
	public class IRoomObjectControll : MonoBehaviour
	{
		/// <summary>
		/// ゲームオブジェクトから持ってくる変形補間データ.
		/// </summary>
		protected Transform					m_OwnerTrs;

		/// <summary>
		/// 接触データ管理.
		/// </summary>
		protected RoomBlockData				m_BlockData;

		/// <summary>
		/// オーナー.
		/// </summary>
		protected RoomBuilder				m_Builder;

		/// <summary>
		/// 配置のみに使用するアクセス用のキー情報.
		/// </summary>
		protected int		m_FloorID;				//フロア番号.
		/// <summary>
		/// Only written through SetManageID; nothing in this class derives it from the category or
		/// ObjID.
		/// </summary>
		protected long		m_ManageID;				//管理ID. クラスのキーと混同しないように注意してください.
		/// <summary>
		/// Read by GetSortCompKey; this class never assigns it, so it stays 0 unless a subclass
		/// sets it.
		/// </summary>
		protected int		m_SortCompKey;			//ソート上での識別キー.

		/// <summary>
		/// 外観モデルデータ.
		/// </summary>
		protected IRoomObjectResource		m_RoomObjResource;
		/// <summary>
		/// 一発抜けのためのActive判定.
		/// </summary>
		protected bool						m_IsAvailable;
		/// <summary>
		/// 準備プロセスは来たか.
		/// </summary>
		protected bool						m_IsPreparing;

		/// <summary>
		///既定のでフォルトのパラメータ 注意：回転に対応させるため縦横混在します.
		/// </summary>
		protected int						m_DefaultSizeX = 1;			//既定の属性サイズ x.
		/// <summary>
		/// Both sizes are stored for facing L. Any other facing uses them swapped: defaults 2 by 1
		/// facing R give a footprint 1 wide and 2 deep.
		/// </summary>
		protected int						m_DefaultSizeY = 1;			//既定の属性サイズ y.

		/// <summary>
		/// 基本パラメータ.
		/// </summary>
		protected eRoomObjectCategory			m_Category;
		/// <summary>
		/// Passed as the last argument of SetGridStatus in GridStateBase, tagging the grid cells
		/// this object writes.
		/// </summary>
		protected byte							m_ObjGroupKey;
		protected int							m_ObjID;
		protected CharacterDefine.eDir			m_Dir;
		/// <summary>
		/// Starts true and is read by IsActive; nothing in this class clears it.
		/// </summary>
		protected bool							m_Active = true;
		/// 	パラメータ.
		protected delegate void					UpdateDirFunc();	//方向が更新されたときによばれる.
		/// <summary>
		/// pgrid is the grid to write into; fupstate is passed through unchanged as the status
		/// value.
		/// </summary>
		public delegate void					GridStateFunc( RoomGridState pgrid,int fupstate );	//状態を変更する.
		public delegate void					SortingOrderFunc( float flayerpos ,int sortid );	//パスを変更する.
		/// <summary>
		/// Awake points this at an empty method; SetDir calls it last, after the footprint has been
		/// resized.
		/// </summary>
		protected IRoomObjectControll.UpdateDirFunc	m_UpDirFunc;

		/// <summary>
		/// Awake installs GridStateBase here; other code may assign a different handler.
		/// </summary>
		public IRoomObjectControll.GridStateFunc UpGridState;				//状態をGrid情報に書き込む. 
		/// <summary>
		/// Awake installs SortingOrderBase, which writes only the z of the local position and
		/// ignores the sort id.
		/// </summary>
		public IRoomObjectControll.SortingOrderFunc SetSortingOrder;		//ソートオーダーを変更.

		/// <summary>
		/// ハンドラした管理マネージャー.
		/// </summary>
		public UnityEngine.Transform	trs			{ get{return m_OwnerTrs;} }
		/// <summary>
		/// Same cached transform as trs; both are null before Awake and after ReleaseObj.
		/// </summary>
		public UnityEngine.Transform	CacheTransform{ get{return m_OwnerTrs;} }
		public RoomBlockData			BlockData	{ get{return m_BlockData;} }
		public int						FloorID		{ get{return m_FloorID;} }
		/// カテゴリ.
		public eRoomObjectCategory		ObjCategory	{ get{return m_Category;} }
		public byte						ObjGroupKey	{ get{return m_ObjGroupKey;} }
		public int						ObjID		{ get{return m_ObjID;} }
		/// 一意性を保つマネージャーが付与するID.
		public long						ManageID	{ get{return m_ManageID;} }
		/// 見えているか
		public bool						IsActive() { return m_Active; }
		public RoomBuilder				GetBuilder(){ return m_Builder; }
		/// 管理IDをセットする.
		public void						SetManageID( long fmanageid ){ m_ManageID = fmanageid; }
		/// ソートのためのキー.
		public int						GetSortCompKey(){ return m_SortCompKey; }

		//=================================================.
		//リンクコアハンドルとして使う.
		public void LinkObjectHandle( RoomBuilder pbuilder )
		{
			// Must be set before SetGridPosition, which asks this builder for the floor offset.
			m_Builder = pbuilder;
		}

		//=================================================.
		//作成時に処理を配置する.
		//=================================================.
		public virtual void ReleaseObj()
		{
			// Drops these references only; the resource and the component stay until Destroy.
			m_BlockData = null;
			m_OwnerTrs = null;
		}

		/// <summary>
		/// ここが本質.
		/// </summary>
		protected void Awake()
		{
			// The transform is cached here, so members that use m_OwnerTrs need Awake to have run.
			m_OwnerTrs = GetComponent<Transform>();
			m_UpDirFunc = BaseUpDirFunc;
			UpGridState = GridStateBase;
			SetSortingOrder = SortingOrderBase;
		}

		/// <summary>
		/// 更新.
		/// </summary>
		protected void Update()
		{
			//外観モデルの描画更新処理.
			if( m_RoomObjResource != null )
			{
				// UpdateRes runs every frame while a resource exists, even while it is still
				// preparing.
				m_RoomObjResource.UpdateRes();
			}

			//準備のチェック.
			if( m_IsPreparing )
			{
				// While the resource still reports preparing, UpdateObj is skipped this frame.
				if ( m_RoomObjResource.IsPreparing() )
				{
					return;
				}
				// The frame that sees loading finish only sets the flags; UpdateObj first runs on
				// the next frame.
				m_IsPreparing = false;
				m_IsAvailable = true;
				return;
			}
			UpdateObj();
		}

		/// <summary>取得.
		/// Returns <c>true</c> if this instance is available; otherwise, <c>false</c>.</summary>
		public bool	IsAvailable()
		{
			return m_IsAvailable;
		}

		//=================================================.
		//起動開始メソッド.
		//=================================================.
		public void Prepare()
		{
			// Once available, further calls return at once, so the resource is prepared only once
			// until Destroy clears the flag.
			if( m_IsAvailable )
			{
				return;
			}
			m_IsPreparing = true;
			// m_RoomObjResource must already be set, since it is used here without a null check.
			m_RoomObjResource.Prepare();
		}

		//=================================================.
		//準備中か.
		//=================================================.
		public bool IsPreparing()
		{
			return m_IsPreparing;
		}

		/// <summary>
		/// アクセス用.
		/// </summary>
		public virtual void SetUpObjectKey( GameObject hbase )
		{
		}

		//=================================================.
		//イベントレイヤーを指定する.
		//=================================================.
		public void SetLayerPos( float fposz )
		{
			// Only z changes; x and y of the local position are kept.
			Vector3 vs = m_OwnerTrs.localPosition;
			vs.z = fposz;
			m_OwnerTrs.localPosition = vs;
		}


		//================================================.
		//AIのアクションで動くイベント扱いされるか.
		//================================================.
		public virtual bool IsAction()
		{
			return false;
		}

		/// <summary>
		/// ロックオブジェクトの設定 背面に配置
		/// </summary>
		public virtual void LinkKeyLock( bool flock )
		{
		}

		/// <summary>
		/// ロックオブジェクトの設定 背面に配置
		/// </summary>
		public virtual void SetAttachLink( bool flock )
		{
		}

		/// <summary>
		/// リンクオブジェクトの位置受け取り.
		/// </summary>
		public virtual Transform GetAttachTransform( Vector2 flinkpos )
		{
			// The default ignores flinkpos and returns the object's own transform.
			return m_OwnerTrs;
		}

		//================================================.
		//指定座標がこのアクションエリアか.
		//================================================.
		public virtual bool IsInRange( int gridX , int gridY ,int fdir)
		{
			// By default no cell is in range, so a range search never selects an object that keeps
			// this default.
			return false;
		}

		//================================================.
		//特殊条件を書きたいときに使用する.
		//================================================.
		public virtual void  SetLinkObject( IRoomObjectControll plink,bool fattach )
		{
		}
		//================================================.
		//特殊条件を書きたいときに使用する.
		//================================================.
		public virtual void  SetActionSendObj( IRoomObjectControll plink )
		{
		}

		/// <summary>
		/// リンクオブジェクトの設定.
		/// </summary>
		public virtual void  LinkObjectParam( int forder ,float fposz )
		{
		}

		//================================================.
		//設置とフロア移動のために使用する.
		//================================================.
		public virtual void SetGridPosition( int fgridx ,int fgridy,int floorID )
		{
			// m_BlockData and m_Builder must already be set; the footprint is updated before the
			// transform.
			m_BlockData.SetPos( fgridx , fgridy );
			Vector2 floorPos = m_Builder.GetFloorPos(floorID);
			Vector2 fstd = RoomUtility.GridToTilePos(fgridx,fgridy);
			// The tile position is lowered by 0.25 before the floor offset is added. z is set to
			// 0, dropping any depth set earlier by SetLayerPos.
			fstd.y -= 0.25f;
			//ここでグリッドの半分をずらして足元にする.
			if( m_OwnerTrs != null )
			{
				m_OwnerTrs.localPosition = new Vector3( fstd.x + floorPos.x,fstd.y + floorPos.y,0.0f);
			}
		}
		public virtual void UpdateObj()
		{
		}

		//================================================.
		//特殊な発動イベントかどうか判定する.
		//================================================.
		public eRoomObjectEventType GetEventType()
		{
			// The list entry is looked up from category and ObjID on every call, so both must
			// already be set.
			RoomObjectListDB_Param param = RoomObjectListUtil.GetObjectParam(m_Category,m_ObjID);

			return (eRoomObjectEventType)param.m_ObjEventType;
		}

		/// <summary>
		/// 特殊な発動イベントのパラメータを返す.
		/// </summary>
		/// <param name="pparam"></param>
		public void GetEventParameter( RoomEventParameter pparam )
		{
			RoomObjectListDB_Param param = RoomObjectListUtil.GetObjectParam(m_Category,m_ObjID);

			pparam.m_Type = (eRoomObjectEventType)param.m_ObjEventType;
			// pparam is filled in place; the caller supplies the instance.
			pparam.m_Table = param.m_ObjEventArgs;
		}

		//================================================.
		//方向を操作する.
		//================================================.
		public CharacterDefine.eDir GetDir()
		{
			return m_Dir;
		}

		public CharacterDefine.eDir FlipDir()
		{
			// Any facing other than L becomes L, and L becomes R.
			CharacterDefine.eDir fmode = (m_Dir==CharacterDefine.eDir.L) ? CharacterDefine.eDir.R:CharacterDefine.eDir.L;
			SetDir( fmode );
			return m_Dir;
		}

		public void SetDir( CharacterDefine.eDir dir )
		{
			m_Dir = dir;
			if( m_Dir == CharacterDefine.eDir.L )
			{
				// Facing L uses the stored sizes as they are.
				m_BlockData.SizeX = m_DefaultSizeX;
				m_BlockData.SizeY = m_DefaultSizeY;
			}
			else
			{
				// Any other facing swaps them, matching GetPosToSize and GridStateBase.
				m_BlockData.SizeX = m_DefaultSizeY;
				m_BlockData.SizeY = m_DefaultSizeX;	
			}
			// Runs after the resize, so the callback sees the new footprint.
			m_UpDirFunc();
		}
		private void BaseUpDirFunc(){}		//ベース用のファンクション.

		//================================================.
		//渡された座標の値がオブジェクトのポジションから見てどれくらいに補正されているか.
		//================================================.
		public virtual IVector2 GetPosToSize( int fchkposx,int fchkposy )
		{
			// The coordinates passed in are not used; the result depends only on the facing and
			// the default sizes.
			IVector2	flag = new IVector2(m_DefaultSizeX,m_DefaultSizeY);
			if( m_Dir != CharacterDefine.eDir.L )
			{
				flag.x	= m_DefaultSizeY;
				flag.y	= m_DefaultSizeX;
			}
			return flag;
		}

		//================================================.
		//削除される.
		//================================================.
		public virtual void Destroy()
		{
			if( m_RoomObjResource != null )
			{
				// Clearing the reference stops Update from calling UpdateRes after teardown.
				m_RoomObjResource.Destroy();
				m_RoomObjResource = null;
			}

			m_IsAvailable = false;

			// Destroy on a component removes only this component, not its GameObject.
			Destroy(this);
		}

		//================================================.
		//色を変えてくれるやつ.
		//================================================.
		public virtual void SetBaseColor( Color fcolor ){}

		//================================================.
		//選択されたときの処理.
		//================================================.
		public virtual void SetSeleting( bool flg, bool isDisable = false ) {}

		/// <summary>
		/// 混在するキャラルームのレイヤー設定を一括で変更.
		/// </summary>
		/// <param name="layerNo"></param>
		public void SetLayer( int layerNo )
		{
			// GetComponentsInChildren includes this object's own transform and, by default, skips
			// inactive children.
			Transform[] children = gameObject.GetComponentsInChildren<Transform>(); 
			for( int i = 0 ; i < children.Length ; i++ )
			{ 
				children[i].gameObject.layer = layerNo;
			} 
		}

		//================================================.
		//設定されたモデルを再生する.
		//================================================.
		public virtual void PlayMotion( int fmotionid,WrapMode fmode,float fspeed )
		{
		}

		//================================================.
		//タッチしてみる.
		//================================================.
		public virtual bool TouchAction( eTouchStep fstep,ObjTouchState fgrid )
		{
			return true;
		}

		//================================================.
		//状態を変更する.
		//================================================.
		public void GridStateBase( RoomGridState pgrid,int fupstate )
		{
			if( m_Dir == CharacterDefine.eDir.L )
			{
				// Facing L marks a rectangle of the stored size starting at the block position;
				// other facings mark the swapped size.
				pgrid.SetGridStatus( BlockData.PosX,BlockData.PosY,m_DefaultSizeX,m_DefaultSizeY,fupstate ,m_ObjGroupKey );
			}
			else
			{
				pgrid.SetGridStatus( BlockData.PosX,BlockData.PosY,m_DefaultSizeY,m_DefaultSizeX,fupstate,m_ObjGroupKey );
			}
		}

		//=================================================.
		// ソートオーダーを変化させる.
		//=================================================.
		public void SortingOrderBase( float flayerpos ,int sortingOrder )
		{
			// sortingOrder is not used; only the z depth of the local position changes.
			Vector3	pos = m_OwnerTrs.localPosition;
			pos.z = flayerpos;
			m_OwnerTrs.localPosition = pos;
		}

		//=================================================.
		//キャラチェック.
		//=================================================.
		public virtual bool	IsCharaCheck( RoomObjectCtrlChara pbase )
		{
			return false;
		}

		/// <summary>
		/// 配置データ作成.
		/// </summary>
		/// <param name="fhitcolor"></param>
		public virtual void CreateHitAreaModel( bool fhitcolor )
		{
		}
		public virtual void DestroyHitAreaModel()
		{
		}
		/// <summary>
		/// イベントオブジェクトのリンクを削除する.
		/// </summary>
		public virtual void AbortLinkEventObj()
		{
		}
		/// <summary>
		/// ソートキーを取得.
		/// </summary>
		public virtual ModelRenderConfig[] GetSortKey()
		{
			// The default has no render entries to report.
			return null;
		}
		/// <summary>
		/// One renderer together with its sort value and z offset.
		/// </summary>
		public struct	ModelRenderConfig
		{
			public short		m_RenderSort;
			public float		m_OffsetZ;
			public Renderer	m_RenderObject;
		}

		/// <summary>
		/// ソートオフセット変更.
		/// </summary>
		public virtual void SetSortKey( string ptargetname, int fsortkey )
		{
		}
		/// <summary>
		/// ソートオフセット変更リスト.
		/// </summary>
		public virtual void SetSortKey( ModelRenderConfig[] psort )
		{
		}

		/// <summary>
		/// Touch data handed to TouchAction, together with the camera used to judge slides.
		/// </summary>
		public class ObjTouchState
		{
			public IVector3			m_Grid;
			public Vector2			m_TouchStart;	//ノータッチは-1000を保持.
			public Vector2			m_NowTouch;
			public RoomGameCamera	m_Camera;		//動作カメラクラスの保持.

			public ObjTouchState( RoomGameCamera pcamera )
			{
				m_Camera = pcamera;
			}

			//スライドしているかチェック.
			public bool	IsMoveSlide()
			{
				// The slide test is left to the camera, comparing the current touch with the start
				// touch.
				return m_Camera.IsCheckTouchSlide( m_NowTouch,m_TouchStart );
			}
		}
	}
}
