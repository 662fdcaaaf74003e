/*
 * Static factory that adds room object components to a given GameObject and sets them up. Model
 * objects get a controller chosen by category, with a generic one for other categories. Sprite and
 * model-sprite objects are set up and start Prepare at once. Characters get only a bare
 * RoomObjectCtrlChara. CreateBGObject is the only method here that makes a GameObject itself.
 */
using UnityEngine;


namespace Star
{
	/// <summary>
	/// 作成管理クラス.
	/// </summary>
	public class RoomObjectControllCreate
	{
		/// <summary>
		/// リソースのみあるやつ.
		/// </summary>
		/// <param name="pobj"></param>
		/// <param name="category"></param>
		/// <returns></returns>
		public static RoomObjectModel CreateObjectModel( GameObject pobj,eRoomObjectCategory category )
		{
			RoomObjectModel	phandle = null;
			switch(category)
			{
				case eRoomObjectCategory.WallDecoration:
				phandle = pobj.AddComponent<RoomObjectCtrlWallDecoration>();	//壁紙は自分でデータの方向を取得できるので自分自身を渡す.
				break;
				case eRoomObjectCategory.Bedding:
				phandle = pobj.AddComponent<RoomObjectCtrlBedding>();
				break;
				case eRoomObjectCategory.Chair:
				phandle = pobj.AddComponent<RoomObjectCtrlChair>();		//椅子は横は向かないので一つしかない.
				break;
				default:
				// Any category not listed above gets the generic controller.
				phandle = pobj.AddComponent<RoomObjectCtrlBase>();		//座標変化のみを行うことができる.
				break;
			}
			return phandle;
		}

		public static RoomObjectSprite CreateObjectSprite( GameObject pobj,eRoomObjectCategory category,int objID )
		{
			// category and objID are not used; every call adds a plain RoomObjectSprite.
			RoomObjectSprite	phandle = pobj.AddComponent<RoomObjectSprite>();
			return phandle;
		}
		public static RoomObjectMdlSprite CreateObjectMdlSprite( GameObject pobj,eRoomObjectCategory category,int objID )
		{
			RoomObjectMdlSprite	phandle = pobj.AddComponent<RoomObjectMdlSprite>();
			return phandle;
		}

		//=================================================.
		//キャラクター系.
		//=================================================.
		//ハンドルのみ取得する(不完全ですので注意、アロケート用).
		public static IRoomObjectControll CreateCharaObject( GameObject pobj )
		{
			// No setup is done here; the caller must finish initializing the handle.
			IRoomObjectControll	phandle = pobj.AddComponent<RoomObjectCtrlChara>();
			return phandle;
		}

		//=================================================.
		//ActiveHandleをセットし簡易起動する.
		//=================================================.
		public static IRoomObjectControll SetupSimple( GameObject pobj,eRoomObjectCategory category,int objID ,int fsubkey, CharacterDefine.eDir dir ,int posX ,int posY ,int defaultSizeX,int defaultSizeY )
		{
			RoomObjectSprite	phandle = CreateObjectSprite( pobj,category,objID );
			phandle.SetupSimple( category,objID,fsubkey,dir,posX,posY,defaultSizeX,defaultSizeY );
			// Prepare follows setup, so loading starts as soon as the object is created.
			phandle.Prepare();
			return phandle;
		}
		public static IRoomObjectControll SetupMdlSimple( GameObject pobj,int fsubkey ,int flayerid, int frenderlayer , int fresourceid ,long fmanageid, bool finit )
		{
			// Category and ID come from the list entry keyed by fresourceid, not from the caller.
			RoomObjectListDB_Param param = RoomObjectListUtil.GetAccessKeyToObjectParam(fresourceid);
			RoomObjectMdlSprite	phandle = CreateObjectMdlSprite( pobj,(eRoomObjectCategory)param.m_Category,param.m_ID );
			// The manage ID is set before SetupSimple runs.
			phandle.SetManageID( fmanageid );
			phandle.SetupSimple( (eRoomObjectCategory)param.m_Category,param.m_ID,fsubkey,flayerid,frenderlayer,finit );
			phandle.Prepare();
			return phandle;
		}

		//ハンドルを起動する.
		public static IRoomObjectControll SetupHandle( GameObject pobj,RoomBuilder pbuilder,eRoomObjectCategory category,int objID ,CharacterDefine.eDir dir ,int posX , int posY , int floorID , long fmanageID )
		{
			RoomObjectModel	uphandle = CreateObjectModel( pobj,category );
			uphandle.SetManageID( fmanageID );
			// Unlike the sprite setups, this path does not call Prepare, and the builder link is
			// set last, after SetupObj.
			uphandle.SetupObj( category,objID,dir,posX,posY,floorID );
			uphandle.LinkObjectHandle( pbuilder );
			return uphandle;
		}

		//================================================.
		//背景オブジェクト 2Dを地面に作る.
		//================================================.
		public static GameObject CreateBGObject()
		{
			GameObject hbase = new GameObject("RoomBG");
			// The background gets a doubled scale and sits at z 900.
			hbase.transform.localScale = Vector3.one*2.0f;
			hbase.transform.localPosition = new Vector3(0.0f,0.0f,900.0f);
			return hbase;
		}
	}
}
