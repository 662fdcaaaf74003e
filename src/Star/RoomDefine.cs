/*
 * Holds shared constants for the room scene and two helper types that use them.
 * RoomObjectResourceManager keeps one ResourcesLoader per resource kind and forwards loads,
 * unloads and updates to them by eType index. RoomUtility builds resource paths from category and
 * ID, and classifies categories for edit placement. It also searches transform hierarchies by name
 * and resolves facing directions. Its last helpers convert between grid coordinates, world
 * positions and sort layers using the tile and order constants.
 */
using System;
using UnityEngine;


namespace Star
{
	public static class RoomDefine
	{
		public enum eAnim {
			Idle,
			Walk,
			Enjoy,
			Rejoice,
			Lift,
			Max
		}

		public const int FLOOR_SLEEP_NO			= 1;							//	寝床の部屋番号

		public const int SORT_OFFSET_KEY		= 10;

		public const int PLACEMENT_MAX			= 50;							//	設置できる最大数

		public const int	ORDER_BG			= -10000;
		public const int	ORDER_START			= 0;							//	シーン起動時のオフセット
		/// <summary>
		/// Each floor group shifts its floor and wall orders down by this amount through
		/// GetFloorLayer and GetWallLayer; the group 1 floor is -960 - 4000 = -4960.
		/// </summary>
		public const int	ORDER_GROUP			= 4000;							//	グループのオフセット
		public const int	ORDER_WALL			= -1000;						//	壁
		public const int	ORDER_FLOOR			= -960;							//	床
		public const int	ORDER_FLOOR_GROUP	= -100;							//	床　グループ
		public const int	ORDER_NO_HIT		= -900;							//	当たり判定のオフセット
		public const int	ORDER_FOREGROUND	= 10000;						//	前面へのオフセット

		public const int	PIXCEL_PER_UNIT		= 100;							//	Pixel / Unit

		public const float	CHIP_TEX_W			= 100.0f;						//	グリッドのテクスチャサイズの幅
		public const float	CHIP_TEX_H			= 50.0f;						//	グリッドのテクスチャサイズの高さ

		/// <summary>
		/// Half of CHIP_TEX_W and CHIP_TEX_H; GridToTilePos multiplies grid sums and differences by
		/// these halves to place diamond tiles.
		/// </summary>
		public const float	CHIP_TEX_W_HALF		= 50.0f;						//	1グリッド辺りの横サイズ
		public const float	CHIP_TEX_H_HALF		= 25.0f;						//	1グリッド辺りの縦サイズ

		public const int	BG_LAYER_OFFSET		= 200;
		public const float	NO_SORTOBJ_OFFSET	= 0.9f;

		/// <summary>
		/// Bit flags ORed into the per-cell group bytes of RoomGridState and tested there with a
		/// bitwise AND, so one cell can carry both keys.
		/// </summary>
		public const byte	HitGroupKeyBase		= 1 << 0;
		public const byte	HitGroupKeyFloor	= 1 << 1;

		public const float	GRID_PLACEMENT_Z_INTERVAL = 3.0f;				//	グリッド問わずオブジェを配置する時のインターバル

		/// <summary>
		/// Passing -1 as status to RoomGridState.SetGridStatus or SetGridGroup adds the group key
		/// bits; any other status clears them.
		/// </summary>
		public const int	GRID_STATUS_ANY		= -1;							//	グリッドステータス　指定しない場合
		public const int	GRID_STATUS_EMPTY	= 1 << 0;						//	グリッドステータス　不使用

		public const int	CHARA_MOVE_RANGE	= 4;							//	キャラクター移動距離

		public static readonly float[] CHARA_IDLE_PROCESS_TIME = { 1.0f, 3.0f };		//	キャラクターのIdle時間
		public const float	CHARA_TWEET_PROCESS_TIME	= 4.5f;					//	キャラクターのつぶやき時間
		public const float	CHARA_SCALE			= 1.31f;							//	キャラクタースケール 1.31
		/// <summary>
		/// GetCharaMoveTime divides planar distance by this speed, so a 0.9-unit walk takes 2.0.
		/// </summary>
		public const float	CHARA_MOVE_SPEED	= 0.45f;						//	キャラクター移動速度
		public const float	CHARA_MOVE_TIME		= 1.24226f;		//	歩く時間

		public const int	CHARA_INSERT_ORDER	= 2;							//	キャラクター　表示優先度挿入量

		public const int	WAKE_UP_MSG			= 2000;							//	起こしに行く
		public const int	SLEEP_MSG			= 2001;							//	寝ている
		public const int	GO_HOME_MSG			= 2002;							//	寝に戻る
		public const int	GO_TOWN_MSG			= 2003;							//	町へ移動

		public const float	CHARA_TOUCH_PROFILE	= 0.5f;							//	キャラクタータッチ　プロフィール表示までの時間
		public const float	OBJ_TOUCH_EDITMODE	= 1.0f;							//	オブジェクトタッチ　編集モードまでの時間

		public static int	ROOM_SEARCH_SIZE	= 4;							//	部屋index取得　探索数
		public enum eSearchDir {									//	部屋index取得　探索方向
			Down,
			Right,
			Up,
			Left
		};

		/// <summary>
		/// Indexed by eSearchDir, so the entries must stay in the order Down, Right, Up, Left; the
		/// length is the last enum value plus one.
		/// </summary>
		public static IVector2[] ROOM_SEARCH_DIR = new IVector2[(int)eSearchDir.Left + 1] {			// ↙,↘,↗,↖
			new IVector2(0, -1),
			new IVector2(+1, 0),
			new IVector2(0, +1),
			new IVector2(-1, 0)
		};

		public static Color			GRID_HIT_OK_COLOR	= new Color(0.2f, 0.9f, 0.25f, 0.5f);	//	グリッドカラー　無効状態
		public static Color			GRID_HIT_NG_COLOR	= new Color(0.9f, 0.2f, 0.25f, 0.5f);	//	グリッドカラー　有効状態
	}

	//=============================================================================
	/**
	 * 監視イベント
	 */
	//=============================================================================
	public class RoomEventParameter
	{
		public eRoomObjectEventType		m_Type;						//	登録タイプ
		public int[]					m_Table;					//	監視対象
	}

	/// <summary>
	/// Owns one ResourcesLoader per eType, created in the constructor, and routes every call to the
	/// loader at the type's index; TYPE_NUM equals the number of eType kinds before Num.
	/// </summary>
	public sealed class RoomObjectResourceManager
	{
		public const int TYPE_NUM = 3;

		private ResourcesLoader[]		m_Loaders = null;
		/// <summary>
		/// Both tables are indexed by eType and sized by eType.Num, so a new eType needs an entry
		/// in each: ten simultaneous loads per loader, sprites for Sprite and GameObjects for Model
		/// and Anim.
		/// </summary>
		private readonly int[]			SIMULTANEOUSLY_LOAD_NUMS = new int[(int)eType.Num]{ 10, 10, 10 };
		private readonly ResourceObjectHandler.eLoadType[]	LOAD_TYPES = new ResourceObjectHandler.eLoadType[(int)eType.Num]{
			ResourceObjectHandler.eLoadType.Sprite,
			ResourceObjectHandler.eLoadType.GameObject,
			ResourceObjectHandler.eLoadType.GameObject,
		};

		//-------------------------------------------------------------------------

		public enum eType{
			Sprite = 0,			//	キャラ以外のスプライト
			Model,				//	キャラ以外のモデル
			Anim,				//	アニメーション,テクスチャ
			Num,
		}

		/// <summary>
		/// リソース管理グループクラスの初期化
		/// </summary>
		public RoomObjectResourceManager()
		{
			m_Loaders = new ResourcesLoader[(int)eType.Num];
			for(int i= 0;i<(int)eType.Num;i++){
				m_Loaders[i] = new ResourcesLoader(SIMULTANEOUSLY_LOAD_NUMS[i]);
			}
		}

		public void Update()
		{
			// Forwards the update to each loader in eType order.
			for(int i = 0;i<(int)eType.Num;i++){
				m_Loaders[i].Update();
			}
		}

		public bool IsAvailable()
		{
			// Returns true unconditionally; no loader state is checked.
			return true;
		}

		public bool IsLoadingAny()
		{
			// Stops at the first loader that reports loading.
			for(int i = 0;i<(int)eType.Num;i++){
				if(m_Loaders[i].IsLoadingResources()){
					return true;
				}
			}
			return false;
		}

        public ResourceObjectHandler LoadAsyncFromResources(eType type, string path)
        {
            // The type selects both the loader and the load kind, so eType.Sprite loads the path
            // as a Sprite and the other types as GameObjects.
            return m_Loaders[(int)type].LoadAsyncFromResources(path, LOAD_TYPES[(int)type]);
        }

        public void UnloadFromResources(eType type, string path)
        {
            m_Loaders[(int)type].UnloadFromResources(path);
        }

        public void UnloadAllResources(eType type)
		{
			m_Loaders[(int)type].UnloadAllResources();
		}

		public bool IsCompleteUnloadAllResources(eType type)
		{
			return m_Loaders[(int)type].IsCompleteUnloadAllResources();
		}

		/// <summary>
		/// The parameterless overloads act on every loader; the completion check is true only when
		/// all of them report complete, and returns false at the first one that does not.
		/// </summary>
		public void UnloadAllResources()
		{
			for(int i = 0;i<m_Loaders.Length;i++){
				m_Loaders[i].UnloadAllResources();
			}
		}

		public bool IsCompleteUnloadAllResources()
		{
			for(int i = 0;i<m_Loaders.Length;i++){
				if(m_Loaders[i].IsCompleteUnloadAllResources() == false){
					return false;
				}
			}

			return true;
		}
	}

	public static class RoomUtility
	{
		/// <summary>
		/// Builds Prefab/Room/&lt;Kind&gt;/&lt;Kind&gt;_&lt;id&gt; plus a suffix from fsubkey:
		/// Floor and Wall add _B for nonzero and _M for zero, Background adds _0 for zero and _1
		/// otherwise. Floor 3 with subkey 0 gives Prefab/Room/Floor/Floor_3_M. Other categories get
		/// only Prefab/Room/.
		/// </summary>
		public static string GetSpriteResourcePath(eRoomObjectCategory category, int objID, int fsubkey, CharacterDefine.eDir fdir)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			sb.Append("Prefab/Room/");

			switch(category){
				case eRoomObjectCategory.Floor:
				{
					sb.Append("Floor/Floor_");
					sb.Append(objID);
					if(fsubkey != 0){
						sb.Append("_B");
					}else{
						sb.Append("_M");
					}
				}break;

				case eRoomObjectCategory.Wall:
				{
					sb.Append("Wall/Wall_");
					sb.Append(objID);
					if(fsubkey != 0){
						sb.Append("_B");
					}else{
						sb.Append("_M");
					}
				}break;

				case eRoomObjectCategory.Background:
				{
					sb.Append("Background/Background_");
					sb.Append(objID);
					if(fsubkey == 0){
						sb.Append("_0");
					}else{
						sb.Append("_1");
					}
				}break;
			}
			return sb.ToString();
		}

		/// <summary>
		/// Same scheme without a suffix, so Desk 12 gives Prefab/Room/Desk/Desk_12; Msgboard uses
		/// the folder MsgBoard, and categories not listed return only Prefab/Room/.
		/// </summary>
		public static string GetModelResourcePath(eRoomObjectCategory category, int objID)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("Prefab/Room/");

			switch (category)
			{
				case eRoomObjectCategory.Desk:
					{
						sb.Append("Desk/Desk_");
						sb.Append(objID);
					}
					break;

				case eRoomObjectCategory.Chair:
					{
						sb.Append("Chair/Chair_");
						sb.Append(objID);
					}
					break;

				case eRoomObjectCategory.Storage:
					{
						sb.Append("Storage/Storage_");
						sb.Append(objID);
					}
					break;

				case eRoomObjectCategory.Bedding:
					{
						sb.Append("Bedding/Bedding_");
						sb.Append(objID);
					}
					break;
				case eRoomObjectCategory.Appliances:
					{
						sb.Append("Appliances/Appliances_");
						sb.Append(objID);
					}
					break;
				case eRoomObjectCategory.Goods:
					{
						sb.Append("Goods/Goods_");
						sb.Append(objID);
					}
					break;
				case eRoomObjectCategory.Hobby:
					{
						sb.Append("Hobby/Hobby_");
						sb.Append(objID);
					}
					break;
				case eRoomObjectCategory.WallDecoration:
					{
						sb.Append("WallDecoration/WallDecoration_");
						sb.Append(objID);
					}
					break;
				case eRoomObjectCategory.Carpet:
					{
						sb.Append("Carpet/Carpet_");
						sb.Append(objID);
					}
					break;
				case eRoomObjectCategory.Screen:
					{
						sb.Append("Screen/Screen_");
						sb.Append(objID);
					}
					break;
				case eRoomObjectCategory.Msgboard:
					{
						sb.Append("MsgBoard/MsgBoard_");
						sb.Append(objID);
					}
					break;
			}
			return sb.ToString();
		}

		/// <summary>
		/// Sets which edit target a category uses: floor furniture, wall decoration or message
		/// board; Bedding counts as floor and also sets m_MenuType when floorID is nonzero. Every
		/// unlisted category, including Floor, Wall and Background, falls to Chara.
		/// </summary>
		public static void IsPlacementObject(ref RoomBuilder.EditObjectState pret, eRoomObjectCategory category, int floorID)
		{
			RoomBuilder.eEditObject state = RoomBuilder.eEditObject.Non;
			// Cleared first so only the Bedding branch can leave it true.
			pret.m_MenuType = false;
			switch (category)
			{
				case eRoomObjectCategory.Desk:
				case eRoomObjectCategory.Chair:
				case eRoomObjectCategory.Storage:
				case eRoomObjectCategory.Appliances:
				case eRoomObjectCategory.Goods:
				case eRoomObjectCategory.Hobby:
				case eRoomObjectCategory.Carpet:
				case eRoomObjectCategory.Screen:
					state = RoomBuilder.eEditObject.Floor;
					break;
				case eRoomObjectCategory.WallDecoration:
					state = RoomBuilder.eEditObject.Wall;
					break;
				case eRoomObjectCategory.Msgboard:
					state = RoomBuilder.eEditObject.Msgboard;
					break;
				case eRoomObjectCategory.Bedding:
					{
						state = RoomBuilder.eEditObject.Floor;
						if(floorID != 0){
							pret.m_MenuType = true;
						}
					}
					break;
				default:
					state = RoomBuilder.eEditObject.Chara;
					break;
			}
			pret.m_State = state;
		}

		public static string GetRoomShadowResourcePath()
		{
			return "model/shadow/shadow_room";
		}

		public static bool IsPlacementCountObj(eRoomObjectCategory category)
		{
			// Background, wall and floor are excluded; every other category counts as a placed
			// object.
			if(category == eRoomObjectCategory.Background ||
				category == eRoomObjectCategory.Wall || 
				category == eRoomObjectCategory.Floor){
				return false;
			}
			return true;
		}

		public static bool IsRoomDatabaseActive()
		{
			return RoomAnimePlay.ms_RoomAnimeTagDB != null;
		}

		public static void GetRoomCharacterAnimSettings(System.Collections.Generic.List<AnimSettings> settings, eCharaResourceType resourceType, int resourceID, int partsIndex, CharacterParam param)
		{
			var dbMng = GameSystem.Inst.DbMng;
			// The character's list entry is found by param.CharaID, and its head ID is passed on
			// together with settings and partsIndex.
			CharacterListDB_Param chara_param = dbMng.CharaListDB.GetParam( param.CharaID );
			RoomAnimePlay.GetRoomCharacterAnimSettings(settings, partsIndex, chara_param.m_HeadID, 1);
		}

		/// <summary>
		/// Depth-first search for an exact name match, checking ptarget before its children in
		/// index order; fchkcall limits how many levels below ptarget are visited (0 checks only
		/// ptarget), and null means no match within that depth.
		/// </summary>
		static public Transform FindTransform (Transform ptarget, string findname, int fchkcall = 8)
		{
			if (ptarget.name == findname)
			{
				return ptarget;
			}
			else
			{
				if (fchkcall > 0)
				{
					int i, cnt = ptarget.childCount;
					fchkcall--;
					for (i = 0; i < cnt; i++)
					{
						Transform pcheck = FindTransform (ptarget.GetChild (i), findname, fchkcall);
						if (pcheck != null)
						{
							return pcheck;
						}
					}
				}
			}

			return null;
		}

		static public Transform FindStrTransform(Transform ptarget, string findname, int fchkcall = 20)
		{
			// The test is reversed from FindTransform: a node matches when its name occurs inside
			// findname, so findname Body_Head matches a node named Head. Default depth is 20
			// levels.
			if (findname.IndexOf (ptarget.name) >= 0)
			{
				return ptarget;
			}
			else
			{
				if (fchkcall > 0)
				{
					int i, cnt = ptarget.childCount;
					fchkcall--;
					for (i = 0; i < cnt; i++)
					{
						Transform pcheck = FindStrTransform (ptarget.GetChild (i), findname, fchkcall);
						if (pcheck != null)
						{
							return pcheck;
						}
					}
				}
			}

			return null;
		}

		static public CharacterDefine.eDir CalcObjectLockDir (IRoomObjectControll ptarget, CharacterHandler pbase)
		{
			CharacterDefine.eDir	dir;
			Vector3	targetposition = ptarget.CacheTransform.position;

			// A base to the right of the target faces L; an equal or smaller x faces R.
			if (pbase.CacheTransform.position.x > targetposition.x)
			{
				dir = CharacterDefine.eDir.L;
			}
			else
			{
				dir = CharacterDefine.eDir.R;
			}

			return dir;
		}

		static public bool CalcObjectChildDir (IRoomObjectControll ptarget, RoomObjectCtrlChara pbase)
		{
			return ptarget.GetDir () == pbase.GetDir ();
		}

		static public CharacterDefine.eDir ChangeObjectDir (CharacterDefine.eDir fdir)
		{
			// R becomes L and every other value becomes R.
			if (fdir == CharacterDefine.eDir.R)
			{
				fdir = CharacterDefine.eDir.L;
			}
			else
			{
				fdir = CharacterDefine.eDir.R;
			}

			return fdir;
		}

		static public CharacterDefine.eDir ChangeObjectRevDir (CharacterDefine.eDir fdir)
		{
			// R stays R and every other value becomes L.
			if (fdir == CharacterDefine.eDir.R)
			{
				fdir = CharacterDefine.eDir.R;
			}
			else
			{
				fdir = CharacterDefine.eDir.L;
			}

			return fdir;
		}

		static public Transform GetGalvitiaControllNode (GameObject pobj)
		{
			// Searches pobj and its descendants and returns the first MsbHandler's transform, or
			// null when none is found.
			MsbHandler	pmesiobj = pobj.GetComponentInChildren<MsbHandler> ();

			if (pmesiobj != null)
			{
				return pmesiobj.gameObject.transform;
			}

			return null;
		}

		//	Zソート関連
		static public int GetFloorLayer (int fgroupno)
		{
			// The group 0 floor is -960 and group 1 is -4960; the wall of the same group sorts 40
			// below its floor.
			return (RoomDefine.ORDER_FLOOR - fgroupno * RoomDefine.ORDER_GROUP);
		}

		static public int GetWallLayer (int fgroupno)
		{
			return (RoomDefine.ORDER_WALL - fgroupno * RoomDefine.ORDER_GROUP);
		}
        //-------------------------------------------------------------
        static public float GetCharaMoveTime(Vector3 ftarget, Vector3 fposition)
        {
            Vector3 work = ftarget - fposition;
            // Z is dropped, so only the planar distance sets the time.
            work.z = 0;
            float len = work.magnitude;

            return len / RoomDefine.CHARA_MOVE_SPEED;
        }
        //-------------------------------------------------------------
        //	Grid to tile position.
        static public Vector2 GridToTilePos(float gridX, float gridY)
        {
            // Converts grid to world in isometric form: x = 50(gx - gy) / 100 and y = 25(gx + gy)
            // / 100; grid (2, 1) gives (0.5, 0.75).
            Vector2 work = new Vector2(RoomDefine.CHIP_TEX_W_HALF * (gridX - gridY), RoomDefine.CHIP_TEX_H_HALF * (gridX + gridY));

            work /= RoomDefine.PIXCEL_PER_UNIT;

			return work;
        }
		//-------------------------------------------------------------
		//	ブロック座標サイズの取得
		static public Vector2 GetBlockSize(float fblockx, float fblocky)
		{
            // A block size goes through the same mapping, so a 2 by 2 block spans (0, 1.0).
            return GridToTilePos(fblockx, fblocky);
		}
        /// <summary>
        /// マウス座標からの、ダミーのグリッド指定を計算する
        /// </summary>
        /// <param name="fpos"></param>
        /// <returns></returns>
        static public Vector2 CalcDummyGridPos(Vector3 fpos)
        {
            Vector2 ret = Vector2.zero;
            Vector2 temp = Vector2.zero;

            // Divides by half a tile in units (0.5) and negates x before the fixed matrix below is
            // applied; the origin maps to the origin.
            temp.x = -fpos.x / (RoomDefine.CHIP_TEX_W_HALF / RoomDefine.PIXCEL_PER_UNIT);
            temp.y = fpos.y / (RoomDefine.CHIP_TEX_W_HALF / RoomDefine.PIXCEL_PER_UNIT);

            //	正射影変換の逆関数
            ret.x = 0.894934368f * temp.x + 0.446196973f * temp.y;
            ret.y = -0.446196973f * temp.x + 0.894934368f * temp.y;

            return ret;
        }
    }

}
