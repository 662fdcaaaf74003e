using UnityEngine;
using System;

using Star.UI.Town;

namespace Star
{
	/// <summary>
	/// Town内のオブジェクトをマネージするハンドラクラス
	/// アニメーション、Meigeオブジェクト の取り扱いは、子クラスでコントロールしておりますんで、
	/// 基本的には、基底には触らないようにした方がやりやすくなっています
	/// 必要に応じて、中身を変更してください
	/// </summary>
	public class ITownObjectHandler : MonoBehaviour
	{
		/// <summary>
		/// チップの取り扱い状態
		/// </summary>
		public enum eTouchState
		{
			/// <summary>
			/// Touch phases passed to CalcTouchEvent. Cancel is a release where no event took
			/// place.
			/// </summary>
			Begin = 0	,//!< 初回	
			Move		,//!< イベント入り 
			End			,//!< イベント解除
			Cancel		,//!< 何もないのにイベント解除
		}

		/// クラスに設定されているトランスフォーム
		protected Transform m_Transform = null;

		/// ベースビルダー
		protected TownBuilder m_Builder = null;
		
		protected bool m_IsAvailable = false;
		protected bool m_IsPreparing = false;	
		protected TownUtility.eResCategory m_HandleCategory;
		protected int m_ResourceID;
		
		/// データのテーブル参照
		/// placeIDは設置場所を表すもの（外壁とか表１とか裏１とか）
		/// buildAccessIDは、管理情報（フィールドのエリアＩＤとか、ルームの建物ＩＤとか、または、配置するアクセスポイントのＩＤとかを表す）
		protected int m_BuildAccessID;
		protected int m_ObjID;
		protected int m_LayerID;

		/// 時間帯系情報
		protected byte m_TimeKey;

		/// 行動パッケージ
		protected TownPartsActionPakage m_Action;
		
		/// コールバック先
		protected TownBuildUpBufParam.BuildUpEvent m_Callback;

		/// 管理用ID
		protected long m_ManageID;

		/// 描画モード
		protected bool m_IsEnableRender = true;
		/// <summary>
		/// Stores the initial-build flag given to SetupHandle.
		/// </summary>
		protected bool m_InitUp = true;

        /// 建築中のフラグ
        public virtual bool isUnderConstruction { get { return false; } set { } }

		public Transform CacheTransform
		{
			get
			{
				return m_Transform;
			}
		}

        public bool IsEnableRender
        {
            get { return m_IsEnableRender; }
        }

		public TownUtility.eResCategory HandleCategory
		{
			get
			{
				return m_HandleCategory;
			}
		}

		/// <summary>
		/// 配置IDの取得
		/// </summary>
		/// <returns></returns>
		public int GetBuildAccessID()
		{
			return m_BuildAccessID;
		}
		
		/// <summary>
		/// マネージIDの取得
		/// </summary>
		/// <returns></returns>
		public long GetManageID()
		{
			return m_ManageID;
		}

		/// <summary>
		/// 建物生成に使う、ハンドラIDを吐く
		/// </summary>
		/// <returns></returns>
		public int GetObjID()
		{
			return m_ObjID;
		}

		/// <summary>
		/// gameObjectから、ハンドラを生成する
		/// </summary>
		/// <param name="pobj"></param>
		public static ITownObjectHandler CreateHandler( GameObject pobj, TownUtility.eResCategory fcategory, TownBuilder pbuilder )
		{
			// A category not handled by the switch leaves this null, and the field assignments
			// after the switch then throw.
			ITownObjectHandler tmphandle = null;
			switch( fcategory )
			{
			// Only field handlers rename their GameObject.
			case TownUtility.eResCategory.Field:		//!< フィールド	}
				pobj.name = "TownField";
				tmphandle = pobj.AddComponent<TownObjHandleField>();
				break;
			case TownUtility.eResCategory.Area:			//!< エリア	}
				tmphandle = pobj.AddComponent<TownObjHandleArea>();
				break;
			// Room and Buf categories share the same handler type.
			case TownUtility.eResCategory.Room:			//!< ルーム	}
			case TownUtility.eResCategory.Buf:			//!< バッファー	}
				tmphandle = pobj.AddComponent<TownObjHandleBuild>();
				break;
			case TownUtility.eResCategory.Content:			//!< コンテンツ	}
				tmphandle = pobj.AddComponent<TownObjHandleContent>();
				break;
			case TownUtility.eResCategory.MenuBuf:		//!< メニューバッファー	}
				tmphandle = pobj.AddComponent<TownObjHandleMenu>();
				break;
			case TownUtility.eResCategory.AreaFree:		//!< エリア	}
				tmphandle = pobj.AddComponent<TownObjHandleFree>();
				break;
			case TownUtility.eResCategory.BufFree:		//!< バッファー	}
				tmphandle = pobj.AddComponent<TownObjHandleBufFree>();
				break;
			case TownUtility.eResCategory.Chara:		//!< キャラクター}
				tmphandle = pobj.AddComponent<TownObjHandleChara>();
				break;
			case TownUtility.eResCategory.MenuChara:	//!< メニューキャラクター}
				tmphandle = pobj.AddComponent<TownObjHandleMenuChara>();
				break;
			}
			
			// Set here as well as in Awake, so the handler holds the object's transform right
			// after creation.
			tmphandle.m_Transform = pobj.GetComponent<Transform>();
			tmphandle.m_Builder = pbuilder;
			tmphandle.m_Action = new TownPartsActionPakage();
			tmphandle.m_HandleCategory = fcategory;
			
			return tmphandle;
		}

		/// <summary>
		/// コピーベース
		/// </summary>
		/// <param name="pobj"></param>
		/// <param name="phandle"></param>
		public static void CopyHandle( GameObject pobj, ITownObjectHandler phandle)
		{
			// Public and non-public instance fields of the handler classes are read, so the
			// protected handler state fields are copied as well; the engine's own fields stay.
			Type TypeInfo = phandle.GetType();
			Component tmpcomp = pobj.AddComponent(TypeInfo);
			System.Reflection.FieldInfo[] Fields = TypeInfo.GetFields( System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic );
			
			for( int i=0;i<Fields.Length;i++)
			{
				if( typeof(ITownObjectHandler).IsAssignableFrom( Fields[i].DeclaringType ) )
				{
					Fields[i].SetValue( tmpcomp, Fields[i].GetValue(phandle) );
				}
			}
		}
		
		/// <summary>
		/// コールバックの設定(Buildup時の挙動に利用)
		/// </summary>
		/// <param name="pcallback"></param>
		public void SetCallback( TownBuildUpBufParam.BuildUpEvent pcallback )
		{
			m_Callback = pcallback;
		}
		
		/// <summary>
		/// 親コンポーネントの取得
		/// </summary>
		void Awake()
		{
			m_Transform = GetComponent<Transform>();
		}

		/// <summary>
		/// 生成の状態によって、動作を変更する
		/// </summary>
		void Update()
		{
			// Update alternates between two modes: polling the load until PrepareMain finishes,
			// and after that driving the action package every frame.
			if( m_IsPreparing == true )
			{
				PrepareMain();
			}
			else
			{
				m_Action.PakageUpdate();
			}
		}
		
		/// <summary>
		/// リソースの生成完了状態を吐く
		/// </summary>
		/// <returns></returns>
		public bool IsAvailable()
		{
			return m_IsAvailable;
		}
		
		/// <summary>
		/// リソースの生成中状態を吐く
		/// </summary>
		/// <returns></returns>
		public bool IsPreparing()
		{
			return m_IsPreparing;
		}

		/// <summary>
		/// ハンドルの設定
		/// </summary>
		/// <param name="objID">オブジェクトID</param>
		/// <param name="buildPointIndex">ビルドポイントのパス番号</param>
		/// <param name="fmanageid">管理ID(定義としてはメッセージの返しで使う)</param>
		/// <param name="sortingOrder">レイヤー番号</param>
		/// <param name="ftimekey">セットアップ時の時間帯</param>
		/// <param name="finitbuild">初期建築</param>
		public virtual void SetupHandle( int objID, int buildPointIndex, long fmanageid, int sortingOrder, byte ftimekey, bool finitbuild )
		{
			m_ObjID = objID;
			m_TimeKey = ftimekey;
			m_BuildAccessID = buildPointIndex;
			m_LayerID = sortingOrder;
			m_InitUp = finitbuild;
			m_ManageID = fmanageid;
		}

		/// <summary>
		/// 使用しているリソースの解放
		/// </summary>
		public virtual void Destroy()
		{
			m_Transform = null;

			m_Builder = null;
			m_IsAvailable = false;
			// Removes only this component. The GameObject and its children remain.
			Destroy( this );			// 自分を消す
		}
		
		/// <summary>
		/// 生成開始します
		/// </summary>
		public virtual void Prepare()
		{
			if( m_IsAvailable == true ){
				Debug.Log( "TownObjectHandler.Prepare() is failed. m_IsAvailable is true." );
				return;
			}
			
			m_IsPreparing = true;
		}
		
		/// <summary>
		/// 準備チェック
		/// </summary>
		/// <returns></returns>
		protected virtual bool PrepareMain()
		{
			// The base handler has nothing to load, so it becomes available on the first poll.
			m_IsPreparing = false;
			m_IsAvailable = true;
			return true;
		}

		/// <summary>
		/// レンダリングの設定
		/// </summary>
		/// <param name="flg"></param>
		public virtual void SetEnableRender(bool flg)
		{
			m_IsEnableRender = flg;
		}
		
		/// <summary>
		/// そいつのレイヤーを変えます
		/// </summary>
		/// <param name="layerNo"></param>
		public void SetLayer( int layerNo )
		{
			// 指定したゲームオブジェクトの直属の子以外も処理に含んでいます。
			Transform[] CanTable = this.gameObject.GetComponentsInChildren<Transform>();
			for( int i=0;i<CanTable.Length;i++)
			{
				CanTable[i].gameObject.layer = layerNo;
			}
		}

		/// <summary>
		/// Empty in the base class. Subclasses define how a handler tears itself down on request.
		/// </summary>
		public virtual void DestroyRequest()
		{
		}

		/// <summary>
		/// ハンドルの紐付け
		/// </summary>
		/// <param name="ptarget"></param>
		public void MakeColliderLink( GameObject ptarget )
		{
			// Every collider below the target gets its own connector that points back to this
			// handler. Calling this twice adds duplicate connectors.
			Collider[] CanTable = ptarget.GetComponentsInChildren<Collider>();

			if( CanTable != null )
			if( CanTable.Length > 0 )
			{
				TownObjectConnect pconnect;
				
				int i=0;
				int num = CanTable.Length;
				
				for( ; i<num; i++ )
				{
					pconnect = CanTable[i].gameObject.AddComponent<TownObjectConnect>();
					pconnect.m_Link = this;
					
					// The connector is kept disabled; presumably it only carries the link.
					pconnect.enabled = false;
				}
			}
		}
		
		/// <summary>
		/// 時間帯の参照
		/// </summary>
		/// <returns></returns>
		public byte GetTimeKey(){
			return m_TimeKey;
		}
		
		/// <summary>
		/// リソース参照情報の取得
		/// </summary>
		/// <returns></returns>
		public int GetResourceKey(){
			return m_ResourceID;
		}

		/// <summary>
		/// 行動パッケージに特定の操作を通知する
		/// </summary>
		/// <param name="pact"></param>
		/// <returns></returns>
		public virtual bool RecvEvent(ITownHandleAction pact)
		{
			return false;
		}
		
		public void LinkHitToNode( GameObject	ptarget )
		{
			if( ptarget != null )
			{
				TownObjectConnect pconnect = ptarget.GetComponent<TownObjectConnect>();
				
				// Unlike MakeColliderLink, this reuses an existing connector and retargets it.
				if( pconnect == null )
				{
					pconnect = ptarget.AddComponent<TownObjectConnect>();
				}
				
				pconnect.m_Link = this;
				pconnect.enabled = false;
			}
		}
		
		public static void LinkHitMesh( Transform	ptrs ){
			MeshFilter pfilter = ptrs.gameObject.GetComponent<MeshFilter>();
				
			if( pfilter != null )
			{
				// Only objects with a MeshFilter are moved to the "TownObject" layer and given a
				// mesh collider.
				ptrs.gameObject.layer = LayerMask.NameToLayer("TownObject");
				
				MeshCollider pcollider = ptrs.gameObject.AddComponent<MeshCollider>();
				// Reading .mesh makes a per-object mesh instance in Unity, rather than sharing
				// sharedMesh.
				pcollider.sharedMesh= pfilter.mesh;
			}
		}
		
		/// <summary>
		/// コライダー状態の設定
		/// </summary>
		/// <param name="ptarget"></param>
		/// <param name="factive"></param>
		public void SetColliderActive( GameObject ptarget, bool factive )
		{
			Collider[] CanTable = ptarget.GetComponentsInChildren<Collider>();
			
			for( int i=0;i<CanTable.Length;i++)
			{
				CanTable[i].enabled = factive;
			}
		}
		
		/// <summary>
		/// 行動パッケージにタッチイベントを伝えます
		/// </summary>
		/// <param name="fstate"></param>
		/// <param name="pbuilder"></param>
		/// <returns></returns>
		public virtual bool CalcTouchEvent(eTouchState fstate, TownBuilder pbuilder )
		{
			return false;
		}
	}
}
