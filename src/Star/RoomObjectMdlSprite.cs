/*
 * Wraps a sprite GameObject supplied from outside as a room object. SetupSimple must run first,
 * because it fixes the IDs, a 1x1 block, left facing, the resource and the action package.
 * AttachSprite then adopts the sprite's renderers once, parents the sprite under m_OwnerTrs, and
 * applies the render layer and base colour. SetFadeIn queues a fade that UpdateObj advances, and
 * Destroy frees materials, the sprite and the arrays before the base teardown.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// スプライト表示形式
	/// </summary>
	public class RoomObjectMdlSprite : IRoomObjectControll
	{
		protected int									m_SubKeyID;				// レイヤー上のサブキーID.
		private Renderer[]								m_Render;
		private GameObject								m_Obj;					// 描画用GameObject.

		private Color									m_BaseColor = Color.white;	// 基本色.

		protected int	m_SelectingMode;			// 選択状態
		private short[]		m_DefaultSortID;			// 初期ソートＩＤ配列.
		private int			m_LayerID;					// レイヤーＩＤ.
		private int			m_RenderLayerID;			// レンダーレイヤーＩＤ.

		// アクション系
		RoomPartsActionPakage			m_Action;

		/// <summary>
		/// サブ識別ID.
		/// </summary>
		public int SubKeyID
		{
			get{ return m_SubKeyID; }
		}

		/// <summary>
		/// セットアップ
		/// （簡易なので外部からになります）
		/// </summary>
		public void SetupSimple( eRoomObjectCategory category, int objID, int fsubkey, int flayerid, int frenderlayer, bool finit )
		{
			// The base class's sorting requests are routed to SortingOrderMdlSprite.
			SetSortingOrder	= this.SortingOrderMdlSprite;

			m_Category	= category;
			m_ObjID		= objID;
			m_SubKeyID	= fsubkey;
			m_LayerID = flayerid;
			m_RenderLayerID = frenderlayer;

			m_DefaultSizeX	= 1;
			m_DefaultSizeY	= 1;

			// The block is 1x1 at the origin and linked back to this object.
			m_BlockData = new RoomBlockData( 0.0f, 0.0f, 1, 1 );
			m_BlockData.SetLinkObject( this );
			
			SetDir( CharacterDefine.eDir.L );

			m_RoomObjResource = new RoomObjectResMdlSprite();
			(m_RoomObjResource as RoomObjectResMdlSprite).Setup( this );

			// アクション関連
			m_Action	= new RoomPartsActionPakage();
			return;
		}

		/// <summary>
		/// 行動データ更新
		/// </summary>
		public override void UpdateObj()
		{
			// m_Action exists only after SetupSimple has run.
			m_Action.PakageUpdate();
			return;
		}

		/// <summary>
		/// 破棄処理
		/// </summary>
		public override void Destroy()
		{

			// Materials are destroyed before the sprite object is handed to ObjectResourceManager.
			ModelDestroy();				// モデル削除
			
			if ( m_Obj != null ){
				ObjectResourceManager.ObjectDestroy( m_Obj, true );
				m_Obj = null;
			}
			
			m_Render	= null;
			if ( m_DefaultSortID != null ){
				m_DefaultSortID	= null;
			}

			base.Destroy();
			return;
		}

		/// <summary>
		/// 基本色の指定
		/// </summary>
		public override void SetBaseColor( Color fcolor )
		{
			m_BaseColor = fcolor;
			// The colour is stored even with no sprite attached yet, and AttachSprite applies it
			// later.
			if ( m_Render != null ){
				for( int i = 0; i < m_Render.Length; i++ ){
					// Reading Renderer.material gives each renderer its own material instance, and
					// ModelDestroy later destroys those instances.
					m_Render[i].material.SetColor( "_Color", fcolor );
				}
			}
			return;
		}

		/// <summary>
		/// スプライトを関連付ける
		/// </summary>
		public void AttachSprite( GameObject sprite )
		{
			// Only the first sprite is adopted, and later calls are ignored.
			if ( m_Render == null ){
				m_Obj = sprite;
				m_Render = sprite.GetComponents<Renderer>();
				m_DefaultSortID = new short[m_Render.Length];

				for( int i = 0; i < m_Render.Length; i++ ){
					// All renderers start on m_LayerID until the sorting callback sets their
					// orders.
					m_Render[i].sortingOrder = m_LayerID;
				}
				m_Obj.transform.SetParent( m_OwnerTrs, false );
				SetLayer( m_RenderLayerID );
				SetBaseColor( m_BaseColor );
			}
			return;
		}

		/// <summary>
		/// ソートレイヤーの並び替え
		/// </summary>
		public void SortingOrderMdlSprite( float flayerpos, int sortingOrder )
		{
			Vector3 localpos;
			localpos = m_OwnerTrs.localPosition;
			// The owner's z carries the layer position.
			localpos.z = flayerpos;
			m_OwnerTrs.localPosition = localpos;

			if ( m_Render != null ){
				for( int i = 0; i < m_Render.Length; i++ ){
					// Each renderer's order is the requested order plus its own entry in
					// m_DefaultSortID.
					m_Render[i].sortingOrder = sortingOrder + (int)m_DefaultSortID[i];
				}
			}
			return;
		}
		
		
		
		/// <summary>
		/// フェードイン開始
		/// </summary>
		public void SetFadeIn( float ftime )
		{
			// The fade runs from the base colour at zero alpha to the full base colour over ftime,
			// in slot 0. For example, a base of (1,0.5,0.5,1) starts at (1,0.5,0.5,0).
			m_Action.EntryAction( new RoomPartsSpMdlFade( m_Obj, new Color( 1.0f, 1.0f, 1.0f, 0.0f ) * m_BaseColor, Color.white * m_BaseColor, ftime ), 0 );
		}

		/// <summary>
		/// モデルの削除
		/// </summary>
		private void ModelDestroy()
		{
			Renderer[]	render;
			// This collects renderers on this component's object and all of its children.
			render = GetComponentsInChildren<Renderer>();
			if ( render != null ){
				for( int i = 0; i < render.Length; i++ ){
					if ( render[i].materials != null ){
						for( int j = 0; j < render[i].materials.Length; j++ ){
							if ( render[i].materials[j] != null ){
								// DestroyImmediate frees each material at once rather than at the
								// end of the frame.
								GameObject.DestroyImmediate( render[i].materials[j] );
								render[i].materials[j] = null;
							}
						}
					}
				}
			}
			return;
		}
		
		
	}
}
