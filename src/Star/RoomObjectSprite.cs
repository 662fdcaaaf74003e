/*
 * Defines room objects drawn as a sprite, the loaders that fetch their art, and the grid block
 * each object occupies. RoomObjectSprite.SetupSimple builds a RoomBlockData that links back to the
 * object, then creates a RoomObjectResSprite bound to it. Each IRoomObjectResource subclass
 * follows one lifecycle. Setup binds the owner, and Prepare opens a load handle. UpdateRes is then
 * polled every frame until IsPreparing turns false, at which point the loaded asset is attached to
 * the owner. Destroy releases the handle.
 */
using UnityEngine;

namespace Star
{
	public class RoomObjectSprite : IRoomObjectControll
	{
		public RoomObjectSprite()
		{
		}

		public int SubKeyID
		{
			get
			{
				return m_SubKeyID;
			}
		}

		/// <summary>
		/// Position is stored in the block as floats while size stays integral. The resource loader
		/// is only bound here, not started, so Prepare must still be called on it before any sprite
		/// appears.
		/// </summary>
		public void SetupSimple(eRoomObjectCategory category, int objID, int fsubkey, CharacterDefine.eDir dir, int posX, int posY, int defaultSizeX, int defaultSizeY)
		{
			m_Category = category;
			m_ObjID = objID;
			m_SubKeyID = fsubkey;

			m_DefaultSizeX = defaultSizeX;
			m_DefaultSizeY = defaultSizeY;

			m_BlockData = new RoomBlockData( (float)( posX ), (float)( posY ) , defaultSizeX, defaultSizeY );
			m_BlockData.SetLinkObject( this );

			SetDir( dir );

			// Sorting updates are routed through SortingOrderSprite so that the renderer's own
			// base order is added to every requested order.
			SetSortingOrder = SortingOrderSprite;

			m_RoomObjResource = new RoomObjectResSprite();
			m_RoomObjResource.Setup( this );
		}

		/// <summary>
		/// Only drops the renderer's sprite reference. The SpriteRenderer component itself and the
		/// resource loader are left untouched.
		/// </summary>
		public override void Destroy()
		{
			if( m_SpriteRender != null )
			{
				m_SpriteRender.sprite = null;
				m_SpriteRender = null;
			}
		}

		/// <summary>
		/// A null sprite is ignored and no renderer is added. The renderer's sortingOrder at attach
		/// time is kept as a base offset for later sorting.
		/// </summary>
		public void AttachSprite( Sprite sprite )
		{
			if( sprite != null )
			{
				m_SpriteRender = gameObject.AddComponent<SpriteRenderer>();
				m_SpriteRender.sprite = sprite;
				m_DefaultSpriteSortID = (short)( m_SpriteRender.sortingOrder );
			}
		}

		/// <summary>
		/// flayerpos is not used. With a base order of 2 and a requested order of 10, the renderer
		/// ends up at 12. Before a sprite is attached, this does nothing.
		/// </summary>
		public void SortingOrderSprite( float flayerpos, int sortingOrder )
		{
			if( m_SpriteRender != null )
			{
				m_SpriteRender.sortingOrder = sortingOrder + m_DefaultSpriteSortID;
			}
		}

		protected int		m_SubKeyID;

		private SpriteRenderer m_SpriteRender;

		protected int		m_SelectingMode;
		private short		m_DefaultSpriteSortID;
	}

	/// <summary>
	/// Base loader with no loading of its own. Prepare raises the flag, but the default UpdateRes
	/// never clears it, so a subclass must override both.
	/// </summary>
	public class IRoomObjectResource
	{
		public IRoomObjectResource()
		{
		}

		public bool IsPreparing()
		{
			return m_IsPreparing;
		}


		public virtual void Setup( IRoomObjectControll hndl ) {}
		public virtual void Prepare() { m_IsPreparing = true; }
		public virtual void UpdateRes() {}
		public virtual void Destroy() {}

		protected bool m_IsPreparing = false;
	};

	/// <summary>
	/// Loads a GameObject from the sprite resource path, instantiates it, and hands it to a
	/// RoomObjectMdlSprite owner.
	/// </summary>
	public class RoomObjectResMdlSprite : IRoomObjectResource
	{
		public RoomObjectResMdlSprite()
		{
		}

		//毎フレーム呼ばれます 処理を記述.
		public override void UpdateRes() {
			if (m_IsPreparing) {
				if( PreparingSprite() )
				{
					m_IsPreparing = false;
				}
			}
		}

		public override void Setup( IRoomObjectControll hndl ) {
			// The cast throws if the owner is not a RoomObjectMdlSprite.
			m_Owner = (RoomObjectMdlSprite)hndl;
		}

		//破棄時のイベント.
		public override void Destroy() {
			if (m_SpriteHndl != null) {
				ObjectResourceManager.ReleaseHandle(m_SpriteHndl);
				m_SpriteHndl = null;
			}
			// Unlike the other loaders, this one also drops its owner, so Prepare cannot be called
			// again after Destroy.
			m_Owner = null;
		}

		public override void Prepare() {
			m_IsPreparing = true;

			string path = RoomUtility.GetSpriteResourcePath( m_Owner.ObjCategory,m_Owner.ObjID, m_Owner.SubKeyID, m_Owner.GetDir());
			m_SpriteHndl = ObjectResourceManager.CreateHandle(path);
		}

		/// <summary>
		/// Returns true when preparation is finished, including when there is no handle, and false
		/// to keep polling. A failed load is retried and polled again, with no limit on attempts.
		/// </summary>
		private bool PreparingSprite() {
			if( m_SpriteHndl == null )
			{
				return true;
			}
			if (!m_SpriteHndl.IsDone)
			{
				return false;
			}
			if( m_SpriteHndl.IsError )
			{
				ObjectResourceManager.RetryHandle( m_SpriteHndl );
				return false;
			}

			//新しくリソースを生成してアタッチ.
			GameObject pobj_res = (GameObject)m_SpriteHndl.GetAsset<GameObject>();
			GameObject pobj = GameObject.Instantiate(pobj_res) as GameObject;
			m_Owner.AttachSprite( pobj);

			//共通キー周りセットアップ.
			m_Owner.SetUpObjectKey( pobj );

			return true;
		}


		private RoomObjectMdlSprite m_Owner;

		private Galvitia.GalvitiaResource.Handler m_SpriteHndl = null;

	};


	/// <summary>
	/// Loads a model GameObject by category and ID, then sets up object keys and animations on the
	/// owner.
	/// </summary>
	public class RoomObjectResModel : IRoomObjectResource
	{
		public RoomObjectResModel()
		{
		}

		//毎フレーム呼ばれます 処理を記述.
		public override void UpdateRes() {
			if (m_IsPreparing) {
				if( PreparingModel() )
				{
					m_IsPreparing = false;
				}
			}
		}

		public override void Setup( IRoomObjectControll hndl ) {
			m_Owner = (RoomObjectModel)hndl;
		}

		//破棄時のイベント.
		public override void Destroy() {
			if (m_ModelHndl != null) {
				ObjectResourceManager.ReleaseHandle(m_ModelHndl);
				m_ModelHndl = null;
			}
		}

		public override void Prepare()
		{
			m_IsPreparing = true;


			// Unlike the sprite path, the model path does not depend on direction or sub key.
			string path = RoomUtility.GetModelResourcePath( m_Owner.ObjCategory,m_Owner.ObjID);
			m_ModelHndl = ObjectResourceManager.CreateHandle(path);
		}


		private bool PreparingModel()
		{
			if( m_ModelHndl == null )
			{
				return true;
			}
			if (!m_ModelHndl.IsDone)
			{
				return false;
			}
			if( m_ModelHndl.IsError )
			{
				ObjectResourceManager.RetryHandle( m_ModelHndl );
				return false;
			}

			//新しくリソースを生成してアタッチ.
			GameObject pobj_res = (GameObject)m_ModelHndl.GetAsset<GameObject>();
			GameObject pobj = GameObject.Instantiate(pobj_res) as GameObject;
			m_Owner.AttachModel( pobj);

			//共通キー周りセットアップ.
			m_Owner.SetUpObjectKey( pobj );

			//アニメーション周りセットアップ
			SetUpBaseAnimation( pobj );
			return true;
		}

		/// <summary>
		/// Registers every animation clip holder found under the instance. If none exist, the
		/// owner's animation control is cleared instead.
		/// </summary>
		private void SetUpBaseAnimation( GameObject pobj )
		{
			GalvitiaAnimClipHolder[] meigehndl = pobj.GetComponentsInChildren<GalvitiaAnimClipHolder>();
			McatFileHelper mcathelper = pobj.GetComponentInChildren<McatFileHelper>();
			// Animation control is opened when there are plain clip holders, an mcat table, or
			// both.
			if( (meigehndl.Length>0)||(mcathelper!=null))
			{//あるよー
				// Open and Close bracket the AddAnim calls, so any new registration must stay
				// between them.
				m_Owner.AnimCtrlOpen();
				for( int i=0;i<meigehndl.Length;i++)
				{
					//デフォルトでevent_001入れちゃう
					m_Owner.AddAnim( "event_001" ,meigehndl[i] );
				}
				if( mcathelper != null )
				{
					for( int i=0;i<mcathelper.m_Table.Length;i++)
					{
						// Each table entry must have its m_MabFile holding a
						// GalvitiaAnimClipHolder, otherwise AddAnim receives null.
						m_Owner.AddAnim( mcathelper.m_Table[i].m_AnimeName,mcathelper.m_Table[i].m_MabFile.GetComponent<GalvitiaAnimClipHolder>());
					}
				}
				m_Owner.AnimCtrlClose();
			}else
			{
				// Runs only when the model has no clip holders and no mcat helper.
				m_Owner.ClearAnimCtrl();
			}

			//ある、なし、に限らず初期アニメーションなどをセットアップ.

			m_Owner.SetUpAnimation();
		}


		private RoomObjectModel m_Owner;

		private Galvitia.GalvitiaResource.Handler m_ModelHndl = null;
	};

	/// <summary>
	/// Loads a Sprite asset and attaches it directly, without instantiating a GameObject. Loading
	/// is driven by a step state machine.
	/// </summary>
	public class RoomObjectResSprite : IRoomObjectResource
	{
		public RoomObjectResSprite()
		{
		}
		//毎フレーム呼ばれます 処理を記述.
		public override void UpdateRes() {
			if (m_IsPreparing) {

				// Only the Sprite step does any work. With the step at None, UpdateRes does
				// nothing even while the preparing flag is set.
				switch(m_PrepareStep)
				{
					case ePrepareStep.Sprite:
					{
						if( PreparingSprite() )
						{
							m_PrepareStep = ePrepareStep.None;
							m_IsPreparing = false;
						}
					}
					break;
				}
			}
		}

		public override void Setup( IRoomObjectControll hndl ) {
			m_Owner = (RoomObjectSprite)hndl;
		}

		//破棄時のイベント.
		public override void Destroy() {
			if (m_SpriteHndl != null) {
				ObjectResourceManager.ReleaseHandle(m_SpriteHndl);
				m_SpriteHndl = null;
			}
		}

		public override void Prepare() {
			m_IsPreparing = true;
			m_PrepareStep = ePrepareStep.Sprite;

			string path = RoomUtility.GetSpriteResourcePath( m_Owner.ObjCategory,m_Owner.ObjID, m_Owner.SubKeyID, m_Owner.GetDir());
			m_SpriteHndl = ObjectResourceManager.CreateHandle(path);
		}

		private bool PreparingSprite() {
			if( m_SpriteHndl == null )
			{
				return true;
			}
			if (!m_SpriteHndl.IsDone)
			{
				return false;
			}
			if( m_SpriteHndl.IsError )
			{
				ObjectResourceManager.RetryHandle( m_SpriteHndl );
				return false;
			}

			//新しくリソースを生成してアタッチ.
			Sprite pobj_res = (Sprite)m_SpriteHndl.GetAsset<Sprite>();
			m_Owner.AttachSprite( pobj_res);

			//共通キー周りセットアップ.
			m_Owner.SetUpObjectKey( null );

			return true;
		}
		private enum ePrepareStep
		{
			None = -1,

			Sprite,

			Num,
		};

		private ePrepareStep m_PrepareStep = ePrepareStep.None;

		private RoomObjectSprite m_Owner;

		private Galvitia.GalvitiaResource.Handler m_SpriteHndl = null;

	};

	/// <summary>
	/// Footprint of a room object on the grid. It holds a float position, integer sizes that
	/// default to 1x1, a per-instance ID, and a link to its object.
	/// </summary>
	public class RoomBlockData
	{
		public RoomBlockData()
		{
			// IDs come from a static counter shared by both constructors, starting at 0 and rising
			// by one per instance.
			m_UniqueID = m_UniqeIDGenerator++;
		}

		public RoomBlockData( float posX, float posY, int sizeX, int sizeY )
		{
			m_PosX = posX;
			m_PosY = posY;

			m_SizeX = sizeX;
			m_SizeY = sizeY;

			m_UniqueID = m_UniqeIDGenerator++;
		}

		public Vector2 Pos
		{
			set
			{
				m_PosX = value.x;
				m_PosY = value.y;
			}
			get
			{
				return new Vector2( m_PosX, m_PosY );
			}
		}

		/// <summary>
		/// The setter ignores z, and the getter always returns z as 0.
		/// </summary>
		public Vector3 PosW
		{
			set
			{
				m_PosX = value.x;
				m_PosY = value.y;
			}
			get
			{
				return new Vector3( m_PosX, m_PosY, 0.0f);
			}
		}
		public void	SetPos( float valuex, float valuey )
		{
			m_PosX = valuex;
			m_PosY = valuey;
		}



		public int PosX
		{
			get
			{
				// The small epsilon absorbs float error before truncation. For example, 2.99999
				// becomes 3. Truncation goes toward zero, so -0.5 gives 0.
				return( (int)( m_PosX +0.00001f ));
			}
		}

		public int PosY
		{
			get
			{
				return( (int)( m_PosY +0.00001f ));
			}
		}



		public float PosSpaceX
		{
			get
			{
				return( m_PosX );
			}
		}

		public float PosSpaceY
		{
			get
			{
				return( m_PosY );
			}
		}


		/// <summary>
		/// Fractions are truncated on set, so a size of 2.7 is stored as 2.
		/// </summary>
		public Vector2 Size
		{
			set
			{
				m_SizeX = (int)( value.x );
				m_SizeY = (int)( value.y );
			}
			get
			{
				return new Vector2( m_SizeX, m_SizeY );
			}
		}

		public Vector3 SizeW
		{
			set
			{
				m_SizeX = (int)( value.x );
				m_SizeY = (int)( value.y );
			}
			get
			{
				// Depth is always reported as 1.
				return new Vector3( (float)m_SizeX, (float)m_SizeY, 1.0f );
			}
		}

		public int SizeX
		{
			set
			{
				m_SizeX = value;
			}
			get
			{
				return m_SizeX;
			}
		}

		public int SizeY
		{
			set
			{
				m_SizeY = value;
			}
			get
			{
				return m_SizeY;
			}
		}

		public uint UniqueID
		{
			get
			{
				return m_UniqueID;
			}
		}


		public struct BlockBounds
		{
			public float xmin;
			public float xmax;
			public float ymin;
			public float ymax;
			public float zmin;
			public float zmax;
			public BlockBounds( float _xmin, float _xmax, float _ymin, float _ymax, float _zmin, float _zmax )
			{
				xmin	=	_xmin;
				xmax	=	_xmax;

				ymin	=	_ymin;
				ymax	=	_ymax;

				zmin	=	_zmin;
				zmax	=	_zmax;
			}
		};

		public BlockBounds Bounds
		{
			get
			{
				// For position (3,4) and size (2,1), this gives x from 3 to 5, y from 4 to 5, and
				// z from 0 to 1.
				return (new BlockBounds( m_PosX,(m_PosX+m_SizeX),m_PosY, (m_PosY+m_SizeY),0.0f,1.0f));
			}
		}

		public IRoomObjectControll RoomObject
		{
			get
			{
				return m_RoomObjHndl;
			}
		}

		/// <summary>
		/// This attach flag is separate from the linked object set by SetLinkObject. Neither one
		/// changes the other.
		/// </summary>
		public void	SetAttachObject( bool fattach )
		{
			m_AttachLink = fattach;
		}

		public bool IsLinkObject ()
		{
			return( m_AttachLink );
		}

		public void SetLinkObject( IRoomObjectControll pobj )
		{
			m_RoomObjHndl = pobj;
		}



		private float	m_PosX		= 0.0f;
		private	float	m_PosY		= 0.0f;


		private int		m_SizeX		= 1;
		private int		m_SizeY		= 1;

		private uint	m_UniqueID = 0;
		private bool	m_AttachLink = false;
		private IRoomObjectControll m_RoomObjHndl = null;


		static uint m_UniqeIDGenerator = 0;

	};
}
