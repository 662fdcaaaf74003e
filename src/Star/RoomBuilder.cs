/*
 * Builds a room in steps driven by Update, then edits its furniture. Initialize resolves the
 * player and starts the shared managers. Once network and field data are ready, BuildRoom makes a
 * floor manager and an occupancy grid per floor category and creates every placement. ObjectWait
 * holds until animations, floors and objects are ready, then links the character manager, and Main
 * routes touches and drains the event queue. Editing runs select, RequestEditMode, touch moves,
 * then RequestPlacement or RequestCancelEditMode, and SendPlacement rebuilds each saved change
 * from m_Objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 部屋の組み立てと編集. ユーザの部屋データから床・壁・背景・家具・キャラを置き、
	/// 選んだ家具の移動・配置・片付けを部屋データに書き戻してサーバへ送る
	/// </summary>
	public class RoomBuilder : MonoBehaviour
	{
		/// <summary>
		/// RoomUtility.IsPlacementObject yields these kinds; Wall makes GetFloorPoint accept grid
		/// positions up to the floor's z size further out.
		/// </summary>
		public enum eEditObject
		{
			Non,
			Floor,
			Wall,
			Chara,
			Msgboard,
		}

		/// <summary>
		/// RoomUtility.IsPlacementObject fills this, and only m_State is read in this class.
		/// </summary>
		public struct EditObjectState
		{
			public eEditObject m_State;
			public bool m_MenuType;
		}

		/// <summary>
		/// Steps run in declared order, each advanced by Update, and IsPreparing stays true until
		/// Main.
		/// </summary>
		private enum eStep
		{
			None,
			NetWait,
			ObjectWait,
			CharaWait,
			Main,
		}

		/// <summary>フロア0が部屋本体、フロア1が寝室</summary>
		[SerializeField]
		private RoomFloorCateory[] m_FloorCategory = new RoomFloorCateory[]
		{
			new RoomFloorCateory { m_Type = RoomFloorCateory.eCategory.Main, m_SizeX = 8, m_SizeY = 8, m_SizeZ = 2 },
			new RoomFloorCateory { m_RoomID = 1, m_Type = RoomFloorCateory.eCategory.Sleep, m_PosX = 6.0f, m_SizeX = 4, m_SizeY = 4, m_SizeZ = 2 },
		};

		/// <summary>
		/// Null until the ObjectWait step links it, and cleared again by Destroy.
		/// </summary>
		[NonSerialized]
		public IRoomCharaManager m_CharaManager = null;

		private RoomMain m_Owner;
		private eStep m_Step = eStep.None;
		/// <summary>
		/// The player whose room is shown, resolved in Initialize.
		/// </summary>
		private long m_PlayerID;
		/// <summary>
		/// The active room's manage ID, -1 until BuildRoom runs; SendPlacement rewrites the room
		/// with this ID.
		/// </summary>
		private long m_ManageID = -1;
		private int m_FloorNo;
		/// <summary>
		/// 1 from 18:00 to 05:59 by management time and 0 otherwise; every floor, wall and
		/// background model receives it.
		/// </summary>
		private byte m_TimeCategory;
		private IRoomFloorManager[] m_FloorMng;
		/// <summary>
		/// One occupancy grid per floor category, indexed like m_FloorMng and m_FloorCategory.
		/// </summary>
		private RoomGridState[] m_Grid;
		/// <summary>
		/// Placed furniture, plus a newly created object while it is being edited; floors, walls
		/// and the background are not in it. A placed object's cells stay occupied except while it
		/// is edited.
		/// </summary>
		private List<IRoomObjectControll> m_Objects = new List<IRoomObjectControll>();
		private RoomObjectMdlSprite m_BG;
		private RoomEventQue m_EventQue;
		/// <summary>キャラの頭上に出すフキダシの元(キャラごとに複製する)</summary>
		[SerializeField]
		private Star.UI.Room.RoomCharaHud m_CharaHud = null;

		/// <summary>
		/// The object picked by a long press or created for placement; edit actions apply to it.
		/// </summary>
		private IRoomObjectControll m_SelectingObj;
		/// <summary>
		/// The object hit at the start of the current touch, held until that touch ends or is
		/// canceled.
		/// </summary>
		private IRoomObjectControll m_TouchObj;
		private IRoomObjectControll.ObjTouchState m_TouchState;
		/// <summary>
		/// True while the selected object follows touches and its cells are freed.
		/// </summary>
		private bool m_EditMode;
		/// <summary>
		/// True when the edited object was newly created, so that cancelling destroys it instead of
		/// moving it back.
		/// </summary>
		private bool m_EditNew;
		/// <summary>
		/// RequestEditMode saves this position and direction, and RequestCancelEditMode restores
		/// them.
		/// </summary>
		private int m_EditBackX;
		private int m_EditBackY;
		private CharacterDefine.eDir m_EditBackDir;

		public event Action<IMainComCommand> OnEventSend;
		public event Action<IRoomObjectControll, bool> OnSelectObject;
		public event Action OnUnSelectObject;
		public event Action OnSelectingObjectCanPlacement;
		public event Action OnSelectingObjectCanNotPlacement;
		public event Action OnObjectDragStart;
		public event Action OnObjectDragEnd;

		public Transform CacheTransform
		{
			get { return transform; }
		}

		public IRoomObjectControll SelectingObj
		{
			get { return m_SelectingObj; }
		}

		/// <summary>
		/// Call this before Initialize, which reads the owner's PlayerID.
		/// </summary>
		public void SetOwner(RoomMain owner)
		{
			m_Owner = owner;
		}

		/// <summary>オーナーのPlayerID(-1は自分)の部屋データとフィールドの準備を始める. 揃ったら組み立てる</summary>
		public void Initialize()
		{
			m_EventQue = new RoomEventQue(32);
			ObjectResourceManager.SetUpManager(gameObject);
			RoomAnimePlay.DatabaseSetUp();
			// With no owner, or an owner PlayerID of -1, the logged-in user's own ID is used.
			m_PlayerID = (m_Owner == null || m_Owner.PlayerID == -1) ? GameSystem.Inst.UserDataMng.UserData.ID : m_Owner.PlayerID;
			RoomNetComManager.SetUpManager(gameObject, m_PlayerID);
			FieldMapManager.CheckWakeUpObject(gameObject);
			// Update now waits for the network and field managers before calling BuildRoom.
			m_Step = eStep.NetWait;
		}

		/// <summary>
		/// Creates floors, grids and every placement of the active room, then hands over to
		/// ObjectWait; with no room data only empty floors are made.
		/// </summary>
		private void BuildRoom()
		{
			int hour = ScheduleTimeUtil.GetManageUnixTime().Hour;
			// For example, hour 19 or 5 gives 1, and hour 6 or 17 gives 0.
			m_TimeCategory = (byte)((hour >= 18 || hour < 6) ? 1 : 0);

			m_ManageID = UserRoomUtil.GetActiveRoomMngID(m_PlayerID);
			UserRoomData room = UserRoomUtil.GetManageIDToUserRoomData(m_ManageID);
			m_FloorNo = room != null ? room.FloorID : 0;

			m_FloorMng = new IRoomFloorManager[m_FloorCategory.Length];
			m_Grid = new RoomGridState[m_FloorCategory.Length];
			for (int i = 0; i < m_FloorCategory.Length; i++)
			{
				m_FloorMng[i] = IRoomFloorManager.CreateFloorManager(m_FloorCategory[i]);
				m_FloorMng[i].CreateObject(transform, true);
				m_Grid[i] = new RoomGridState();
				m_Grid[i].SetUp(m_FloorCategory[i].m_SizeX, m_FloorCategory[i].m_SizeY, m_FloorCategory[i].m_SizeZ);
			}

			for (int i = 0; room != null && i < room.GetPlacementNum(); i++)
			{
				UserRoomData.PlacementData p = room.GetPlacementAt(i);
				// Out-of-range room numbers clamp to a real floor: with two floors, 5 gives 1 and
				// -1 gives 0.
				int floorID = Mathf.Clamp(p.m_RoomNo, 0, m_FloorMng.Length - 1);
				switch (RoomObjectListUtil.GetIDToCategory(p.m_ObjectID))
				{
				case eRoomObjectCategory.Floor:
				case eRoomObjectCategory.Wall:
					// 部屋番号 -1 の床・壁はどのフロアにも張る
					for (int f = 0; f < m_FloorMng.Length; f++)
					{
						// A non-negative room number lets only its clamped floor through.
						if (p.m_RoomNo >= 0 && f != floorID)
						{
							continue;
						}
						if (RoomObjectListUtil.GetIDToCategory(p.m_ObjectID) == eRoomObjectCategory.Floor)
						{
							m_FloorMng[f].SetFloor(CreateMdlObject(m_FloorMng[f].CreateFloorNode(), p.m_ObjectID, p.m_ManageID, RoomUtility.GetFloorLayer(f)));
						}
						else
						{
							m_FloorMng[f].SetWall(CreateMdlObject(m_FloorMng[f].CreateWallNode(), p.m_ObjectID, p.m_ManageID, RoomUtility.GetWallLayer(f)));
						}
					}
					break;
				// The background is parented to the builder itself rather than to a floor.
				case eRoomObjectCategory.Background:
					GameObject bg = RoomObjectControllCreate.CreateBGObject();
					bg.transform.SetParent(transform, false);
					m_BG = (RoomObjectMdlSprite)CreateMdlObject(bg, p.m_ObjectID, p.m_ManageID, RoomDefine.ORDER_BG);
					break;
				// Everything else is furniture: it is created at its grid cell and occupies the
				// grid through AddObject.
				default:
					RoomObjectListDB_Param param = RoomObjectListUtil.GetAccessKeyToObjectParam(p.m_ObjectID);
					AddObject(CreateObject((eRoomObjectCategory)param.m_Category, param.m_ID, p.m_Dir, p.m_X, p.m_Y, floorID, p.m_ManageID));
					break;
				}
			}
			m_Step = eStep.ObjectWait;
		}

		/// <summary>
		/// Floor, wall and background models share the Unity layer named BG; flayer carries the
		/// per-kind value from RoomUtility or RoomDefine.ORDER_BG.
		/// </summary>
		private IRoomObjectControll CreateMdlObject(GameObject node, int faccesskey, long fmanageid, int flayer)
		{
			return RoomObjectControllCreate.SetupMdlSimple(node, m_TimeCategory, flayer, LayerMask.NameToLayer("BG"), faccesskey, fmanageid, false);
		}

		private IRoomObjectControll CreateObject(eRoomObjectCategory category, int objID, CharacterDefine.eDir dir, int x, int y, int floorID, long fmanageid)
		{
			// The root is named from the category and ID and parented under the target floor's
			// root. Prepare runs before the grid position is set, and ObjectWait later waits on
			// IsPreparing.
			GameObject pobj = new GameObject(category + "_" + objID);
			pobj.transform.SetParent(m_FloorMng[floorID].GetRoot().transform, false);
			IRoomObjectControll handle = RoomObjectControllCreate.SetupHandle(pobj, this, category, objID, dir, x, y, floorID, fmanageid);
			handle.Prepare();
			handle.SetGridPosition(x, y, floorID);
			return handle;
		}

		/// <summary>家具を部屋に登録し、その足元を塞ぐ</summary>
		private void AddObject(IRoomObjectControll obj)
		{
			m_Objects.Add(obj);
			// Marks the object's cells occupied; the sort key is its manage ID cast to int.
			obj.UpGridState(m_Grid[obj.FloorID], RoomDefine.GRID_STATUS_ANY);
			AttachSortObject(obj, (int)obj.ManageID);
		}

		/// <summary>家具を部屋から外し、その足元を空ける</summary>
		public void RemoveObject(IRoomObjectControll obj)
		{
			// Grid cells and sorting are released only when the object was listed, but the object
			// is destroyed either way.
			if (m_Objects.Remove(obj))
			{
				obj.UpGridState(m_Grid[obj.FloorID], RoomDefine.GRID_STATUS_EMPTY);
				DetachSortObject(obj);
			}
			obj.Destroy();
			Destroy(obj.gameObject);
		}

		/// <summary>部屋を組み替えた家具(RoomComModelChange)を置く</summary>
		public IRoomObjectControll InstantiateObject(int faccesskey, CharacterDefine.eDir dir, int x, int y, int floorID, long fmanageid)
		{
			// Follows the same path as a furniture placement in BuildRoom, looked up by access
			// key.
			RoomObjectListDB_Param param = RoomObjectListUtil.GetAccessKeyToObjectParam(faccesskey);
			IRoomObjectControll obj = CreateObject((eRoomObjectCategory)param.m_Category, param.m_ID, dir, x, y, floorID, fmanageid);
			AddObject(obj);
			return obj;
		}

		private void Update()
		{
			switch (m_Step)
			{
			case eStep.NetWait:
				if (RoomNetComManager.IsSetUp() && FieldMapManager.IsSetUp())
				{
					BuildRoom();
				}
				break;
			case eStep.ObjectWait:
				// Returning leaves Update for this frame; the step stays ObjectWait and checks
				// again next frame.
				if (!RoomAnimePlay.IsSetUp())
				{
					return;
				}
				for (int i = 0; i < m_FloorMng.Length; i++)
				{
					// Every floor manager must have a floor model and report its setup done.
					if (m_FloorMng[i].GetFloor() == null || !m_FloorMng[i].IsSetUp())
					{
						return;
					}
				}
				for (int i = 0; i < m_Objects.Count; i++)
				{
					if (m_Objects[i].IsPreparing())
					{
						return;
					}
				}
				// Floors are built only after all floors and objects are ready.
				for (int i = 0; i < m_FloorMng.Length; i++)
				{
					m_FloorMng[i].BuildUp(i);
				}
				GameObject chara = new GameObject("RoomCharaManager");
				chara.transform.SetParent(transform, false);
				// The last argument is true when the room belongs to the logged-in user.
				m_CharaManager = IRoomCharaManager.LinkUpManager(chara, this, m_PlayerID, m_PlayerID == GameSystem.Inst.UserDataMng.UserData.ID);
				m_CharaManager.SetUpRoomCharacter();
				m_Step = eStep.CharaWait;
				break;
			case eStep.CharaWait:
				if (m_CharaManager.IsBuild())
				{
					m_Step = eStep.Main;
				}
				break;
			case eStep.Main:
				// Touch routing runs before queued room events are processed.
				UpdateObjTouch();
				UpdateEditTouch();
				FlushEventRequest();
				break;
			}
		}

		/// <summary>触った家具・キャラへタッチの始まりから終わりまでを渡す(長押しで選ばれる)</summary>
		private void UpdateObjTouch()
		{
			// Ignored while editing, when touches move the selection instead; only the first touch
			// is read.
			if (m_EditMode || InputTouch.Inst.GetAvailableTouchCnt() == 0)
			{
				return;
			}
			InputTouch.TOUCH_INFO info = InputTouch.Inst.GetInfo(0);
			RaycastHit hit;
			if (info.m_TouchPhase == TouchPhase.Began)
			{
				// The raycast covers all layers; a hit without RoomHitConnect leaves m_TouchObj
				// null, so the rest of that touch is ignored.
				RoomHitConnect link = Physics.Raycast(Camera.main.ScreenPointToRay(info.m_CurrentPos), out hit, Mathf.Infinity, -1) ? hit.collider.GetComponent<RoomHitConnect>() : null;
				m_TouchObj = link != null ? link.m_Link : null;
				// A new touch state for each gesture keeps its start point.
				m_TouchState = new IRoomObjectControll.ObjTouchState(Camera.main.GetComponentInParent<RoomGameCamera>());
				m_TouchState.m_TouchStart = info.m_CurrentPos;
			}
			if (m_TouchObj == null)
			{
				return;
			}
			m_TouchState.m_NowTouch = info.m_CurrentPos;
			// Began maps to Begin, Ended to End and Canceled to Cancel, and every other phase maps
			// to Drag.
			eTouchStep step = info.m_TouchPhase == TouchPhase.Began ? eTouchStep.Begin : info.m_TouchPhase == TouchPhase.Ended ? eTouchStep.End : info.m_TouchPhase == TouchPhase.Canceled ? eTouchStep.Cancel : eTouchStep.Drag;
			m_TouchObj.TouchAction(step, m_TouchState);
			if (step == eTouchStep.End || step == eTouchStep.Cancel)
			{
				// Cleared so the next Began does a fresh raycast.
				m_TouchObj = null;
			}
		}

		/// <summary>編集中の家具を触った床のマスへ動かし、置けるかを知らせる</summary>
		private void UpdateEditTouch()
		{
			InputTouch.TOUCH_INFO info = InputTouch.Inst.GetInfo(0);
			// Acts only when a touch is released while a selected object is being edited.
			if (!m_EditMode || m_SelectingObj == null || InputTouch.Inst.GetAvailableTouchCnt() == 0 || info.m_TouchPhase != TouchPhase.Ended)
			{
				return;
			}
			IVector3 grid = new IVector3();
			// The selected object's own z is the plane the touch is projected onto.
			if (GetFloorPoint(ref grid, info.m_CurrentPos, m_SelectingObj.transform.position, m_SelectingObj.FloorID, GetEditState(m_SelectingObj).m_State))
			{
				m_SelectingObj.SetGridPosition(grid.x, grid.y, grid.z);
				CheckPlacement();
			}
		}

		/// <summary>組み立て中か</summary>
		public bool IsPreparing()
		{
			return m_Step != eStep.Main;
		}

		private void FlushEventRequest()
		{
			// Each queued command gets CalcRequest with this builder, then the queue is flushed.
			int num = m_EventQue.GetComCommandNum();
			for (int i = 0; i < num; i++)
			{
				m_EventQue.GetComCommand(i).CalcRequest(this);
			}
			m_EventQue.Flush();
		}

		/// <summary>
		/// Tears down objects, characters, the background, floors and grids, then releases the
		/// shared managers started in Initialize and returns to None.
		/// </summary>
		public void Destroy()
		{
			for (int i = 0; i < m_Objects.Count; i++)
			{
				m_Objects[i].Destroy();
			}
			m_Objects.Clear();
			if (m_CharaManager != null)
			{
				m_CharaManager.DeleteChara();
				m_CharaManager.BackLinkManager();
				m_CharaManager = null;
			}
			if (m_BG != null)
			{
				m_BG.Destroy();
				m_BG = null;
			}
			// m_FloorMng is null when BuildRoom never ran.
			for (int i = 0; m_FloorMng != null && i < m_FloorMng.Length; i++)
			{
				m_FloorMng[i].Destroy();
				m_Grid[i].Destroy();
			}
			FieldMapManager.StoreRelease();
			RoomAnimePlay.DatabaseRelease();
			ObjectResourceManager.ReleaseCheck();
			m_Step = eStep.None;
		}

		public long GetManageID()
		{
			return m_ManageID;
		}

		public int GetFloorNO()
		{
			return m_FloorNo;
		}

		public byte GetTimeCategory()
		{
			return m_TimeCategory;
		}

		public IRoomFloorManager GetFloorManager(int floorID)
		{
			return m_FloorMng[floorID];
		}

		public RoomGridState GetGridStatus(int floorID)
		{
			return m_Grid[floorID];
		}

		public IVector3 GetFloorSize(int floorID)
		{
			return m_FloorMng[floorID].GetMoveSize();
		}

		public Vector2 GetFloorPos(int floorID)
		{
			return m_FloorMng[floorID].GetOffsetPos();
		}

		/// <summary>区分の置き場所(壁掛けは壁、他は床)の空きマス数</summary>
		public int GetFloorFreeSpaceNum(eRoomObjectCategory category)
		{
			// Only floor 0's grid is counted: wall decorations use its sub free count, and
			// everything else uses its main one.
			if (category == eRoomObjectCategory.WallDecoration)
			{
				return m_Grid[0].m_SubMoveFreeSpaceNum;
			}
			return m_Grid[0].m_MoveFreeSpaceNum;
		}

		public GameObject GetHUDObject()
		{
			return m_CharaHud.gameObject;
		}

		public int GetActiveObjectNum(int floorID)
		{
			return m_FloorMng[floorID].GetObjectListNum();
		}

		public IRoomObjectControll GetActiveObjectAt(int floorID, int index)
		{
			return m_FloorMng[floorID].GetIndexToHandle(index);
		}

		public void AttachSortObject(IRoomObjectControll obj, int fcompkey)
		{
			m_FloorMng[obj.FloorID].AttachSortObject(obj, fcompkey);
		}

		public void DetachSortObject(IRoomObjectControll obj)
		{
			m_FloorMng[obj.FloorID].DetachObject(obj);
		}

		/// <summary>キャラが自分の消去を頼む</summary>
		public void DestroyObjectQue(IRoomObjectControll obj)
		{
			// Unlike RemoveObject, this leaves m_Objects and the grid as they are.
			DetachSortObject(obj);
			Destroy(obj.gameObject);
		}

		public void ChangeBG(RoomObjectMdlSprite bg)
		{
			// The old background is destroyed before the new one is parented to the builder.
			if (m_BG != null)
			{
				m_BG.Destroy();
				Destroy(m_BG.gameObject);
			}
			m_BG = bg;
			m_BG.transform.SetParent(transform, false);
		}

		public void SetCameraToDebugMode(bool fdebug)
		{
			// true raises OnObjectDragStart and false raises OnObjectDragEnd.
			Action_Ext.Call(fdebug ? OnObjectDragStart : OnObjectDragEnd);
		}

		/// <summary>画面位置(スクリーン座標)の下の床マス. 部屋の外ならfalse</summary>
		public bool GetFloorPoint(ref IVector3 pout, Vector2 fscreen, Vector3 fbase, int floorID, eEditObject fedit)
		{
			// Intersects the camera ray with the plane z = fbase.z; a ray almost parallel to that
			// plane has no usable hit.
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(fscreen.x, fscreen.y, 0.0f));
			if (Mathf.Abs(ray.direction.z) < 1e-6f)
			{
				return false;
			}
			// The distance along the ray is (fbase.z - origin.z) / direction.z, which lands the
			// point on that plane.
			Vector3 world = ray.origin + ray.direction * ((fbase.z - ray.origin.z) / ray.direction.z);
			Vector2 local = new Vector2(world.x, world.y) - GetFloorPos(floorID);
			// unitx and unity are the tile offsets of one grid step in x and y, so grid to tile is
			// a 2x2 linear map plus an origin.
			Vector2 unitx = RoomUtility.GridToTilePos(1.0f, 0.0f) - RoomUtility.GridToTilePos(0.0f, 0.0f);
			Vector2 unity = RoomUtility.GridToTilePos(0.0f, 1.0f) - RoomUtility.GridToTilePos(0.0f, 0.0f);
			Vector2 origin = RoomUtility.GridToTilePos(0.0f, 0.0f);
			// A zero determinant means the map cannot be inverted.
			float det = unitx.x * unity.y - unitx.y * unity.x;
			if (Mathf.Abs(det) < 1e-6f)
			{
				return false;
			}
			Vector2 d = local - origin;
			// Cramer's rule inverts the map, then rounds to the nearest cell. For example, unitx
			// (1, 0.5) and unity (-1, 0.5) give det 1, and d (0, 1) gives gx 1 and gy 1.
			int gx = Mathf.RoundToInt((d.x * unity.y - d.y * unity.x) / det);
			int gy = Mathf.RoundToInt((unitx.x * d.y - unitx.y * d.x) / det);
			IVector3 size = GetFloorSize(floorID);
			// Walls accept size.z extra cells on both axes: a floor of 8 by 8 with z 2 accepts 0
			// to 7 for other kinds and 0 to 9 for Wall.
			int limit = fedit == eEditObject.Wall ? size.z : 0;
			if (gx < 0 || gy < 0 || gx >= size.x + limit || gy >= size.y + limit)
			{
				return false;
			}
			pout = new IVector3(gx, gy, floorID);
			return true;
		}

		public void RequestEvent(IRoomEventCommand pevent)
		{
			// The next FlushEventRequest in the Main step runs the queued event.
			m_EventQue.PushComCommand(pevent);
		}

		public void SendActionToMain(IMainComCommand pcmd)
		{
			Action_Ext.Call(OnEventSend, pcmd);
		}

		public void RefreshChara(UserFieldCharaData.UpFieldCharaData[] charaMngTable)
		{
			FieldMapManager.MemberComCheck pcheck = new FieldMapManager.MemberComCheck();
			GameSystem.Inst.UserDataMng.UserFieldChara.CheckManageCharaID(charaMngTable, pcheck.CallbackEvent);
			pcheck.SendComCheck();
			RoomCharaManager manager = m_CharaManager as RoomCharaManager;
			// Character state callbacks are passed only when the manager is a RoomCharaManager.
			FieldMapManager.RefreshManageChara(manager != null ? manager.CallbackCharaState : (CharaBuildState)null);
		}

		//----------------------------------------------------------
		// 選択と編集
		//----------------------------------------------------------

		/// <summary>家具がタッチで選ばれた</summary>
		public void ObjRequestToEditMode(IRoomObjectControll obj)
		{
			// Switching to another object first cancels the old selection, which also clears
			// m_EditMode.
			if (m_SelectingObj != null && m_SelectingObj != obj)
			{
				RequestCancelSelectObject();
			}
			m_SelectingObj = obj;
			m_SelectingObj.SetSeleting(true);
			Action_Ext.Call(OnSelectObject, obj, false);
		}

		public void RequestCancelSelectObject()
		{
			if (m_SelectingObj != null)
			{
				m_SelectingObj.SetSeleting(false);
				m_SelectingObj = null;
				m_EditMode = false;
				Action_Ext.Call(OnUnSelectObject);
			}
		}

		/// <summary>選んだ家具を動かせるようにする(足元を空けて今の場所を覚える)</summary>
		public void RequestEditMode(bool fnew)
		{
			if (m_SelectingObj == null)
			{
				return;
			}
			m_EditMode = true;
			m_EditNew = fnew;
			// Saved so that RequestCancelEditMode can move the object back.
			m_EditBackX = m_SelectingObj.BlockData.PosX;
			m_EditBackY = m_SelectingObj.BlockData.PosY;
			m_EditBackDir = m_SelectingObj.GetDir();
			// 新しく出した物はまだ足元を塞いでいない
			if (!fnew)
			{
				m_SelectingObj.UpGridState(m_Grid[m_SelectingObj.FloorID], RoomDefine.GRID_STATUS_EMPTY);
			}
			// Shows the placement grid for the object's kind; RequestPlacement and
			// RequestCancelEditMode hide it again.
			m_FloorMng[m_SelectingObj.FloorID].SetGridView(GetEditState(m_SelectingObj).m_State, true);
			CheckPlacement();
		}

		private static EditObjectState GetEditState(IRoomObjectControll obj)
		{
			EditObjectState state = new EditObjectState();
			RoomUtility.IsPlacementObject(ref state, obj.ObjCategory, obj.FloorID);
			return state;
		}

		/// <summary>今の場所に置けるかを知らせる</summary>
		private bool CheckPlacement()
		{
			IRoomObjectControll obj = m_SelectingObj;
			// The footprint is asked for at the current cell and tested against the grid with the
			// object's category and group.
			IVector2 size = obj.GetPosToSize(obj.BlockData.PosX, obj.BlockData.PosY);
			bool blocked = m_Grid[obj.FloorID].IsAnyGridStatus(obj.BlockData.PosX, obj.BlockData.PosY, size.x, size.y, obj.ObjCategory, obj.ObjGroupKey);
			Action_Ext.Call(blocked ? OnSelectingObjectCanNotPlacement : OnSelectingObjectCanPlacement);
			return !blocked;
		}

		/// <summary>持っている家具を空いている場所に出して編集を始める</summary>
		public void RequestObjectToPlacement(eRoomObjectCategory category, int objID)
		{
			UserRoomObjectData data = UserRoomUtil.GetUserRoomObjData(category, objID);
			// -1 when the user has no data for this object.
			long mngID = data != null ? data.GetFreeLinkMngID(true) : -1;
			StartNewObject(category, objID, mngID);
		}

		/// <summary>買う前の家具を仮に出す(買えたらLinkPlaceObjectToManageID)</summary>
		public void RequestDummyPlacement(eRoomObjectCategory category, int objID)
		{
			StartNewObject(category, objID, -1);
		}

		private void StartNewObject(eRoomObjectCategory category, int objID, long mngID)
		{
			RequestCancelSelectObject();
			// New objects start on floor 0 at a free cell from the grid, facing L. They join
			// m_Objects and sorting but do not occupy the grid until RequestPlacement.
			Vector2 pos = m_Grid[0].CalcFreeMovePoint();
			IRoomObjectControll obj = CreateObject(category, objID, CharacterDefine.eDir.L, (int)pos.x, (int)pos.y, 0, mngID);
			m_Objects.Add(obj);
			AttachSortObject(obj, (int)mngID);
			m_SelectingObj = obj;
			RequestEditMode(true);
		}

		public void LinkPlaceObjectToManageID(long mngID)
		{
			if (m_SelectingObj != null)
			{
				UserRoomObjectData data = UserRoomUtil.GetManageIDToUserRoomObjData(mngID);
				if (data != null)
				{
					data.LockLinkMngID(mngID);
				}
				m_SelectingObj.SetManageID(mngID);
				// Placement is still checked, so a blocked spot leaves the object in edit mode
				// with its new manage ID.
				RequestPlacement();
			}
		}

		public void RequestFlip()
		{
			if (m_SelectingObj != null)
			{
				m_SelectingObj.FlipDir();
				if (m_EditMode)
				{
					// Placement is rechecked only while editing.
					CheckPlacement();
				}
			}
		}

		/// <summary>編集中の家具をその場所に置き、部屋を保存する</summary>
		public void RequestPlacement()
		{
			if (m_SelectingObj == null || !m_EditMode)
			{
				return;
			}
			// A blocked spot keeps edit mode on and changes nothing.
			if (!CheckPlacement())
			{
				return;
			}
			IRoomObjectControll obj = m_SelectingObj;
			obj.UpGridState(m_Grid[obj.FloorID], RoomDefine.GRID_STATUS_ANY);
			m_FloorMng[obj.FloorID].SetGridView(GetEditState(obj).m_State, false);
			m_EditMode = false;
			m_EditNew = false;
			// Objects with manage ID -1, such as unbought dummies, are placed locally but not
			// sent.
			if (obj.ManageID != -1)
			{
				SendPlacement(RoomComBuildScript.eCmd.ChangePlacement);
			}
			RequestCancelSelectObject();
		}

		/// <summary>編集をやめる(新しく出した物は消し、動かした物は元へ戻す)</summary>
		public void RequestCancelEditMode()
		{
			if (m_SelectingObj == null || !m_EditMode)
			{
				return;
			}
			IRoomObjectControll obj = m_SelectingObj;
			m_FloorMng[obj.FloorID].SetGridView(GetEditState(obj).m_State, false);
			m_EditMode = false;
			if (m_EditNew)
			{
				// A new object hands its manage ID back as free and is removed entirely; the grid
				// is untouched because the object never occupied cells.
				RequestCancelSelectObject();
				if (obj.ManageID != -1)
				{
					UserRoomObjectData data = UserRoomUtil.GetManageIDToUserRoomObjData(obj.ManageID);
					if (data != null)
					{
						data.SetFreeLinkMngID(obj.ManageID);
					}
				}
				m_Objects.Remove(obj);
				DetachSortObject(obj);
				obj.Destroy();
				Destroy(obj.gameObject);
				return;
			}
			obj.SetDir(m_EditBackDir);
			obj.SetGridPosition(m_EditBackX, m_EditBackY, obj.FloorID);
			// The restored cells are occupied again, undoing the release done by RequestEditMode.
			obj.UpGridState(m_Grid[obj.FloorID], RoomDefine.GRID_STATUS_ANY);
		}

		/// <summary>選んだ家具を片付けて部屋を保存する</summary>
		public void RequestPutAway()
		{
			IRoomObjectControll obj = m_SelectingObj;
			if (obj == null)
			{
				return;
			}
			// Deselecting first leaves m_EditMode false, and PutAway then removes the object, so
			// the saved layout omits it.
			RequestCancelSelectObject();
			PutAway(obj);
			SendPlacement(RoomComBuildScript.eCmd.DelPlacement);
		}

		/// <summary>床に置いた家具を全部片付ける</summary>
		public void RequestPutAll()
		{
			RequestCancelSelectObject();
			// Walks backwards because PutAway removes entries from m_Objects; message boards stay.
			for (int i = m_Objects.Count - 1; i >= 0; i--)
			{
				if (m_Objects[i].ObjCategory != eRoomObjectCategory.Msgboard)
				{
					PutAway(m_Objects[i]);
				}
			}
			SendPlacement(RoomComBuildScript.eCmd.DelPlacement);
		}

		private void PutAway(IRoomObjectControll obj)
		{
			UserRoomObjectData data = UserRoomUtil.GetManageIDToUserRoomObjData(obj.ManageID);
			if (data != null)
			{
				// Marks the manage ID free in its object data before the object is removed.
				data.SetFreeLinkMngID(obj.ManageID);
			}
			RemoveObject(obj);
		}

		/// <summary>
		/// 部屋の配置を今の家具の並び(と床・壁・背景の元の配置)で書き直して送る
		/// </summary>
		private void SendPlacement(RoomComBuildScript.eCmd fcmd)
		{
			UserRoomData room = UserRoomUtil.GetManageIDToUserRoomData(m_ManageID);
			if (room == null)
			{
				return;
			}
			// Builds a fresh layout: floor, wall and background placements are copied from the
			// stored room, and furniture comes from m_Objects.
			UserRoomData newroom = new UserRoomData();
			newroom.MngID = room.MngID;
			newroom.FloorID = room.FloorID;
			for (int i = 0; i < room.GetPlacementNum(); i++)
			{
				UserRoomData.PlacementData p = room.GetPlacementAt(i);
				switch (RoomObjectListUtil.GetIDToCategory(p.m_ObjectID))
				{
				case eRoomObjectCategory.Floor:
				case eRoomObjectCategory.Wall:
				case eRoomObjectCategory.Background:
					newroom.AddPlacement(p);
					break;
				}
			}
			for (int i = 0; i < m_Objects.Count; i++)
			{
				IRoomObjectControll obj = m_Objects[i];
				// Unbought objects (-1) and the object still being edited are left out; for
				// example, three objects with one at -1 save two.
				if (obj.ManageID == -1 || (m_EditMode && obj == m_SelectingObj))
				{
					continue;
				}
				newroom.AddPlacement(new UserRoomData.PlacementData(obj.BlockData.PosX, obj.BlockData.PosY, obj.GetDir(), obj.ManageID, obj.FloorID, RoomObjectListUtil.CategoryIDToAccessKey(obj.ObjCategory, obj.ObjID)));
			}
			UserRoomListData.PlayerFloorState state = GameSystem.Inst.UserDataMng.UserRoomListData.GetPlayerRoomList(m_PlayerID);
			UserRoomListData.PlayerFloorState.FloorData floor = state.GetFloorGroupData(m_ManageID);
			// The local room list gets the new layout before the command is sent.
			floor.m_State[floor.m_State.IndexOf(room)] = newroom;

			// The command is built for this room's manage ID and sent right away.
			RoomComBuildScript pcommand = new RoomComBuildScript(m_ManageID);
			pcommand.StackSendCmd(fcmd);
			pcommand.PlaySend();
		}
	}
}
