/*
 * Drives one room character: it sets up its model, shadow and touch collider, then runs it through
 * a set of act objects (idle, move, object event, sleep and others), one of which at a time sits
 * in m_CallUpdate. UpdateObj steps that act each frame and, when it reports it has finished,
 * CheckNextUpdate picks the next one: first any queued interrupt command from m_IrqReq, otherwise
 * a weighted random choice from m_NextMode. Touch input, floor changes and external requests feed
 * into the same queue and mode switch. LinkManager must run before Setup, because setup reads the
 * shadow resource from the character manager.
 */
using System;
using UnityEngine;
using Star.UI.Room;

namespace Star
{
	//=============================================================================
	/** 
@brief   操作可能なキャラクター
*/
	//=============================================================================

	public class RoomObjectCtrlChara : IRoomObjectControll
	{
		/// <summary>
		/// When true, TouchAction lets the character be dragged across floor 0 instead of opening
		/// its profile or sending a tap action.
		/// </summary>
		public bool m_DebugKey = false;

		private IRoomCharaManager m_CharaManager = null;

		// キャラクター独自パラメータ.
		protected Vector3 m_ShadowPos = Vector3.zero;
		/// <summary>
		/// Reset to 0.25 whenever a shadow model is created in ShadowModelUp.
		/// </summary>
		public float m_ShadowLength = 0.25f;

		/// <summary>
		/// Object the character is attached to; SetLinkObject sets it, and LinkObjectParam uses it
		/// to keep that object's sorting in step with the character.
		/// </summary>
		private IRoomObjectControll m_LinkObj = null;

		private GameObject m_ModelNode = null;
		protected CharacterHandler m_BaseHandle = null;

		protected CharacterAnim m_BaseAnime = null;

		private int m_CharaID = 0;

		protected RoomAnimAccessMap m_AnimeMap = null;

		protected RoomCharaHud m_RoomCharaHud;

		protected Transform m_ShadowHandle = null;
		public RoomShadowControll m_Shadow = null;

		private RoomGridState m_GridState = null;
		private AStar m_AStar = null;

		private Renderer m_ShaderRender = null;

		/// <summary>
		/// Set only when the shadow prefab was loaded and instantiated; UpdateObj and
		/// SortingOrderChara skip every shadow step while it is false.
		/// </summary>
		private bool m_ShadowUp = false;

		/// <summary>
		/// Set by a tap that ends on a floor other than 0; others read and clear it through
		/// IsWakeUpAction and SetWakeUpAction.
		/// </summary>
		private bool m_WakeUpActions = false;

		/// <summary>
		/// Queue for interrupt commands, created in Awake; CheckNextUpdate consumes it before
		/// falling back to random choices.
		/// </summary>
		private RoomCharaEventReq m_IrqReq = null;

		/// <summary>
		/// Touch state: m_TouchStepUp marks a press in progress, m_TouchToProfile stops the profile
		/// UI from being sent twice in one press, and m_TouchTime counts the hold length.
		/// </summary>
		private bool m_TouchStepUp = false;
		private bool m_TouchToProfile = false;
		private float m_TouchTime = 0.0f;
		private Vector2 m_TouchOffset;

		private RoomCharaObjSearch m_ObjSearch = null;

		/// <summary>
		/// Act currently being stepped by UpdateObj; null means the next UpdateObj call only
		/// updates the shadow.
		/// </summary>
		public IRoomCharaAct m_CallUpdate = null;
		/// <summary>
		/// Weighted table of follow-up modes; CheckNextUpdate rolls against it and rebuilds it from
		/// the mode just chosen.
		/// </summary>
		private RoomCharaActMode m_NextMode = null;

		private RoomCharaActIdle m_IdleAct = null;
		private RoomCharaActMove m_MoveAct = null;
		private RoomCharaActObject m_ObjAct = null;
		private RoomCharaActRejoice m_RejoiceAct = null;
		private RoomCharaActEnjoy m_EnjoyAct = null;
		private RoomCharaActTweet m_TweetAct = null;
		private RoomCharaActRoomOut m_RoomOutAct = null;
		private RoomCharaActSleep m_SleepAct = null;

		// 定義した情報.
		private IRoomObjectControll.ModelRenderConfig m_DefaultConfig = new IRoomObjectControll.ModelRenderConfig();

		private Color m_BaseColor = Color.white;


		public CharacterHandler GetHandle()
		{
			return m_BaseHandle;
		}

		public RoomAnimAccessMap GetAnimeMap()
		{
			return m_AnimeMap;
		}

		public RoomCharaHud GetUIHud()
		{
			return m_RoomCharaHud;
		}

		public Vector2 GetGridPos()
		{
			return m_BlockData.Pos;
		}

		public AStar GetAStar()
		{
			return m_AStar;
		}

		public void SetOffsetZ(float foffset)
		{
			m_DefaultConfig.m_OffsetZ = foffset;
		}

		// ソート順のパラメータを取得.
		public override IRoomObjectControll.ModelRenderConfig[] GetSortKey()
		{
			// Builds a fresh one-element array each call, filled field by field from
			// m_DefaultConfig.
			IRoomObjectControll.ModelRenderConfig[] m_DefaultConfigs = new IRoomObjectControll.ModelRenderConfig[1];
			m_DefaultConfigs[0].m_RenderSort = m_DefaultConfig.m_RenderSort;
			m_DefaultConfigs[0].m_OffsetZ = m_DefaultConfig.m_OffsetZ;
			m_DefaultConfigs[0].m_RenderObject = m_DefaultConfig.m_RenderObject;
			return m_DefaultConfigs;
		}

		// ソート順を設定する(モデル・オブジェクト).
		public override void SetSortKey(string ptargetname, int fsortkey)
		{
			// The target name is not used; only m_RenderSort changes, and the int is narrowed to
			// short.
			m_DefaultConfig.m_RenderSort = (short)fsortkey;
		}

		public override void SetSortKey(IRoomObjectControll.ModelRenderConfig[] psort)
		{
			// Only the first entry of psort is read, matching the single entry that GetSortKey
			// returns.
			m_DefaultConfig.m_RenderSort = psort[0].m_RenderSort;
			m_DefaultConfig.m_OffsetZ = psort[0].m_OffsetZ;
			m_DefaultConfig.m_RenderObject = psort[0].m_RenderObject;
		}

		public int GetEntryPoint()
		{
			// Looks up this character's room entry by m_ManageID and returns its LiveIdx.
			UserFieldCharaData.RoomInCharaData data = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserFieldChara.GetRoomInChara(m_ManageID);
			return data.LiveIdx;
		}

		public void LinkManager(RoomBuilder builder, IRoomCharaManager pmanager)
		{
			m_Builder = builder;
			m_CharaManager = pmanager;
		}

		/// <summary>
		/// Binds the model: it caches the handler and animator, takes the facing direction from the
		/// animator, builds the shadow, turns off Unity shadows, swaps the model's colliders for a
		/// custom capsule mesh, and registers UpCharaSetDir as the direction hook.
		/// </summary>
		public override void SetUpObjectKey(GameObject hbase)
		{
			m_LinkObj = null;

			m_DefaultSizeX = m_DefaultSizeY = 1;

			m_ModelNode = hbase;

			m_BaseHandle = hbase.GetComponent<CharacterHandler>();

			m_BaseAnime = m_BaseHandle.CharaAnim;

			m_Dir = m_BaseAnime.Dir;


			m_Shadow = new RoomShadowControll();
			m_ShadowUp = false;

			m_CharaID = m_BaseHandle.CharaID;

			// Needs m_CharaManager, so LinkManager has to have run; if the resource is not loaded
			// yet, the character simply has no shadow.
			ShadowModelUp
			(
				m_CharaManager.GetShadowResource()
			);

			var rde = hbase.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < rde.Length; ++i) {
				rde[i].receiveShadows = false;
				rde[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			}

			// colliderを外す
			var cld = hbase.GetComponentsInChildren<Collider>();
			for (int i = 0; i < cld.Length; ++i) {
				// Destroy is deferred to the end of the frame, so the old colliders still exist
				// until the new mesh collider replaces them in use.
				UnityEngine.Object.Destroy(cld[i]);
			}

			var rt = RoomUtility.GetBlockSize(2.5f, 2.5f);

			// Only this block size is used for the capsule: its radius is half of rt.x, its height
			// is four times rt.y, and its offset is rt.y*0.5 on the hips bone or rt.y*2 on the
			// model root.
			rt = RoomUtility.GetBlockSize(1.0f, 0.0f);

			// キャラクターのコリジョンを設置する
			Transform hilpTrs = RoomUtility.FindTransform(m_ModelNode.transform, "Hips", 6);

			if (hilpTrs != null) {
				// The hips version passes frot=true, which reverses the triangle winding compared
				// with the root version.
				SetCharaCollider(hilpTrs.gameObject, rt.x * 0.5f, rt.y * 4.0f, rt.y * 0.5f, 12, true);
			} else {
				SetCharaCollider(hbase, rt.x * 0.5f, rt.y * 4.0f, rt.y * 2.0f, 12, false);
			}

			m_UpDirFunc = UpCharaSetDir;

			// The same 1.31 factor is handed to the shadow controller in ShadowModelUp.
			m_BaseHandle.transform.localScale = Vector3.one * 1.31f;
		}

		public void Initialize(int currentGridX, int currentGridY)
		{
			// Starts on floor 0; the A* grid is sized from that floor and fed its grid map, and
			// ChangeFloor redoes this for other floors.
			RoomGridState tmpGridState = m_Builder.GetGridStatus(0);

			IVector3 fsz = m_Builder.GetFloorSize(0);

			m_AStar = new AStar(fsz.x, fsz.y);
			m_AStar.SetData(tmpGridState.GetGridMap());
			m_GridState = tmpGridState;

			m_BlockData.SetPos(currentGridX, currentGridY);
		}

		public void SetCurrentPos(Vector3 pos, int currentGridX, int currentGridY)
		{
			m_BaseHandle.CacheTransform.localPosition = pos;
			m_BlockData.SetPos(currentGridX, currentGridY);
		}

		public void SetNewGridStatus(RoomGridState pGridState)
		{
			// The existing AStar keeps its size; only its data is replaced, so the new grid is
			// assumed to match the current floor's dimensions.
			m_AStar.SetData(pGridState.GetGridMap());
			m_GridState = pGridState;
		}

		//--------------------------------------------------------
		public override void ReleaseObj()
		{
			if (m_Builder == null) {
				Debug.Log("Test");
			}

			if (m_RoomCharaHud != null) {
				UnityEngine.Object.Destroy(m_RoomCharaHud);
				m_RoomCharaHud = null;
			}

			if (m_Builder != null) {
				m_Builder.DetachSortObject(this);
			}

			// Clears references before Destroy, which nulls the rest and resets the mode to None.
			m_BlockData = null;
			m_OwnerTrs = null;
			Destroy();
		}

		public override void UpdateObj()
		{
			// When the act's UpdateMode returns false, the act is finished: m_CallUpdate is
			// cleared so CheckNextUpdate can install the next act, and idle is forced if nothing
			// was chosen (for example a roll past every weight, or a Non command).
			if (m_CallUpdate != null) {
				if (!m_CallUpdate.UpdateMode(this)) {
					m_CallUpdate = null;
					CheckNextUpdate();
					if (m_CallUpdate == null) {
						RequestIdleMode();
					}
				}
			}

			if (m_ShadowUp == true) {
				m_Shadow.UpdateShadow(m_OwnerTrs);
			}
		}

		// 影用モデルのセットアップ
		private void ShadowModelUp(Galvitia.GalvitiaResource.Handler phandle)
		{
			// Runs only with a finished load; otherwise nothing is created and m_ShadowUp stays
			// false.
			if (phandle != null && phandle.IsDone == true) {
				GameObject tmpGameObject = phandle.GetAsset<GameObject>();

				GameObject hobj = GameObject.Instantiate(tmpGameObject) as GameObject;
				m_ShadowHandle = hobj.transform;
				// Parented under m_OwnerTrs with local values kept, so the local rotation, scale
				// and position below are relative to the room object.
				hobj.transform.SetParent(m_OwnerTrs, false);

				hobj.transform.localEulerAngles = new Vector3(0, 180.0f, 0);

				hobj.transform.localScale = new Vector3(1.4f, 1.5f, 1.0f);

				m_ShaderRender = hobj.GetComponentInChildren<Renderer>();

				m_ShadowUp = true;

				m_ShadowPos.y = 0.015f;
				m_ShadowLength = 0.25f;

				// The shadow is nudged 0.02 against the facing direction; UpCharaSetDir applies
				// the same rule when the direction changes.
				if (m_Dir == CharacterDefine.eDir.R) {
					m_ShadowPos.x = -0.02f;
				} else {
					m_ShadowPos.x = 0.02f;
				}
				m_ShadowHandle.localPosition = m_ShadowPos;

				Transform tmpObjHips = RoomUtility.FindTransform(m_ModelNode.transform, "Hips", 6);

				m_Shadow.SetControllTrs
				(
					m_ShadowHandle,
					tmpObjHips,
					m_ModelNode.transform,
					1.31f,
					hobj.transform.localScale
				);
			}
		}


		//--------------------------------------------------------
		public override bool IsAction()
		{
			return false;
		}

		public override void SetLinkObject(IRoomObjectControll plink, bool fattach)
		{
			// The linked object is marked attached, and its attach link is set to the opposite
			// value; the reference is kept only while attaching, and it is cleared on detach even
			// if plink is null.
			if (plink != null) {
				plink.BlockData.SetAttachObject(fattach);
				plink.SetAttachLink(!fattach);
			}

			if (fattach == true) {
				m_LinkObj = plink;
			} else {
				m_LinkObj = null;
			}
		}

		public void SortingOrderChara(float flayerpos, int sortingOrder)
		{
			Vector3 tmpSetPos = m_OwnerTrs.localPosition;
			// Depth comes from the layer position plus this character's Z offset, and the sorting
			// order gets m_RenderSort added. For example, with sortingOrder 100 and RenderSort 3
			// the body sorts at 103, while the shadow sorts at 99, always one below the raw order.
			tmpSetPos.z = flayerpos + m_DefaultConfig.m_OffsetZ;
			m_OwnerTrs.localPosition = tmpSetPos;

			m_BaseAnime.SetSortingOrder(sortingOrder + m_DefaultConfig.m_RenderSort);

			if (m_ShadowUp == true) {
				m_ShaderRender.sortingOrder = sortingOrder - 1;
			}
		}

		public override void LinkObjectParam(int forder, float fposz)
		{
			if (m_LinkObj != null) {
				// The linked object is placed two orders above the given order.
				m_LinkObj.SetSortingOrder(fposz, forder + 2);
			}
		}

		public bool IsWakeUpAction()
		{
			return m_WakeUpActions;
		}

		public void SetWakeUpAction(bool fset)
		{
			m_WakeUpActions = fset;
		}

		public void ChangeFloor(int floorID)
		{
			// Rebuilds pathfinding for the new floor. The detach runs while m_FloorID still holds
			// the old floor, and the reattach runs after it is updated, keyed by m_ManageID.
			RoomGridState tmpGridState = m_Builder.GetGridStatus(floorID);

			IVector3 fsz = m_Builder.GetFloorSize(floorID);
			m_AStar = new AStar(fsz.x, fsz.y);
			m_AStar.SetData(tmpGridState.GetGridMap());
			m_GridState = tmpGridState;

			// リンクを切る
			m_Builder.DetachSortObject(this);
			m_FloorID = floorID;
			m_Builder.AttachSortObject(this, (int)m_ManageID);
		}

		public void AttachHud(RoomCharaHud hud)
		{
			m_RoomCharaHud = hud;
			m_RoomCharaHud.CacheTransform.localPosition = Vector3.zero;
			// Parented with local values kept, so the HUD sits at the character handle's origin.
			m_RoomCharaHud.CacheTransform.SetParent(m_BaseHandle.CacheTransform, false);
		}

		private void UpCharaSetDir()
		{
			// Called through m_UpDirFunc after m_Dir changes; it turns the model and mirrors the
			// shadow offset.
			m_BaseAnime.ChangeDir(m_Dir, true);

			if (m_Dir == CharacterDefine.eDir.R) {
				m_ShadowPos.x = -0.02f;
			} else {
				m_ShadowPos.x = 0.02f;
			}

			if (m_ShadowHandle != null) {
				m_ShadowHandle.localPosition = m_ShadowPos;
			}
		}

		public void SetFace(int faceno)
		{
			if (m_Dir == CharacterDefine.eDir.R) {
				// Facing R shifts the face index by 41, so face 3 becomes 44.
				faceno += 41;
			}

			m_BaseAnime.SetFacial(faceno);
		}

		public void PlayMotion(RoomDefine.eAnim ftype, WrapMode fmode)
		{
			// The animation key depends on both the motion type and the current direction, so
			// m_AnimeMap from Setup must exist.
			m_BaseAnime.PlayAnim(m_AnimeMap.GetAnimeKey(ftype, m_Dir), fmode);
		}

		public bool IsPlayingMotion(RoomDefine.eAnim ftype)
		{
			return m_BaseAnime.IsPlayingAnim(m_AnimeMap.GetAnimeKey(ftype, m_Dir));
		}

		public void SetBlink(bool fblink)
		{
			m_BaseAnime.SetBlink(fblink);
		}

		public void SetObjectLinkCut()
		{
		}

		public void ReleaseEntry()
		{
			m_Builder.DestroyObjectQue(this);
		}

		/// <summary>
		/// Builds a flat capsule outline in the XY plane as a MeshCollider. fhi starts as the total
		/// height and is turned into half the straight middle section: with fhi 4 and radius 0.5,
		/// it becomes (4 - 1) / 2 = 1.5, so the tips are at offset ±2. If the height is less than
		/// two radii, the middle section becomes 0.
		/// </summary>
		public void SetCharaCollider(GameObject pobj, float fradius, float fhi, float foffset, int fsel, bool frot)
		{
			fhi = fhi - fradius * 2;
			if (fhi < 0) {
				fhi = 0;
			}
			fhi = fhi / 2;

			pobj.layer = LayerMask.NameToLayer("Character");
			MeshCollider collider = pobj.AddComponent<MeshCollider>();

			Mesh mesh = new Mesh();

			Vector3[] r_MeshVec;

			// Traced with the fsel of 12 passed by SetUpObjectKey, this gives 36 indices, or 12
			// triangles: one at the top, two per step for five steps, and one at the bottom.
			int[] r_Triangle = new int[(fsel - 2) * 3 + 6];

			// フチが選択数依存のため、考慮した計算式になっている。
			if (frot == true) {
				// Vertex 1+i on the right is paired with vertex fsel+1-i on the left, so each loop
				// step bridges the outline with two triangles. This branch lists each triangle in
				// the reverse order of the else branch, which flips which side of the flat mesh
				// faces front.
				r_Triangle[0] = 0;
				r_Triangle[2] = 1;
				r_Triangle[1] = fsel + 1;

				int i = 0;
				for (; i < (fsel - 2) / 2; i++) {
					r_Triangle[i * 6 + 1 + 3] = i + 1;
					r_Triangle[i * 6 + 0 + 3] = i + 2;
					r_Triangle[i * 6 + 2 + 3] = fsel + 1 - i;

					r_Triangle[i * 6 + 4 + 3] = i + 2;
					r_Triangle[i * 6 + 3 + 3] = fsel - i;
					r_Triangle[i * 6 + 5 + 3] = fsel + 1 - i;
				}
				r_Triangle[i * 6 + 0 + 3] = i + 2;
				r_Triangle[i * 6 + 1 + 3] = i + 1;
				r_Triangle[i * 6 + 2 + 3] = i + 3;
			} else {
				r_Triangle[0] = 0;
				r_Triangle[1] = 1;
				r_Triangle[2] = fsel + 1;

				int i = 0;
				for (; i < (fsel - 2) / 2; i++) {
					r_Triangle[i * 6 + 0 + 3] = i + 1;
					r_Triangle[i * 6 + 1 + 3] = i + 2;
					r_Triangle[i * 6 + 2 + 3] = fsel + 1 - i;

					r_Triangle[i * 6 + 3 + 3] = i + 2;
					r_Triangle[i * 6 + 4 + 3] = fsel - i;
					r_Triangle[i * 6 + 5 + 3] = fsel + 1 - i;
				}
				r_Triangle[i * 6 + 0 + 3] = i + 1;
				r_Triangle[i * 6 + 1 + 3] = i + 2;
				r_Triangle[i * 6 + 2 + 3] = i + 3;
			}

			// With fsel 12 there are 14 vertices. Vertex 0 is the top tip; vertices 1 to 3 are at
			// 30°, 60° and 90° on the upper arc; vertices 4 to 6 are at 90°, 120° and 150° on the
			// lower arc; vertex 7 is the bottom tip; vertices 8 to 13 mirror 6 down to 1 on the
			// left side.
			r_MeshVec = new Vector3[fsel + 2];
			float tmpPer = 0.0f;
			r_MeshVec[0] = new Vector3(0, fhi + foffset + fradius, 0);
			int j = 1;
			for (; j < fsel / 4 + 1; j++) {
				tmpPer += Mathf.PI * 2.0f / fsel;

				// 上のカプセル
				r_MeshVec[j] = new Vector3(Mathf.Sin(tmpPer) * fradius, Mathf.Cos(tmpPer) * fradius + fhi + foffset, 0);
				r_MeshVec[fsel + 2 - j] = new Vector3(-Mathf.Sin(tmpPer) * fradius, Mathf.Cos(tmpPer) * fradius + fhi + foffset, 0);
			}
			// tmpPer is not advanced before the first lower vertex, so the 90° point appears on
			// both arcs and joins them with straight sides.
			for (j = fsel / 4 + 1; j < fsel / 2 + 1; j++) {
				// 下のカプセル
				r_MeshVec[j] = new Vector3(Mathf.Sin(tmpPer) * fradius, Mathf.Cos(tmpPer) * fradius - fhi + foffset, 0);
				r_MeshVec[fsel + 2 - j] = new Vector3(-Mathf.Sin(tmpPer) * fradius, Mathf.Cos(tmpPer) * fradius - fhi + foffset, 0);
				tmpPer += Mathf.PI * 2.0f / fsel;
			}
			r_MeshVec[fsel / 2 + 1] = new Vector3(0, -fhi + foffset - fradius, 0);

			mesh.vertices = r_MeshVec;
			mesh.triangles = r_Triangle;

			mesh.RecalculateBounds();

			collider.sharedMesh = mesh;

			// The hit link back to this character is added disabled.
			RoomHitConnect connet = pobj.gameObject.AddComponent<RoomHitConnect>();
			connet.m_Link = this;
			connet.enabled = false;
		}

		// イベント再生リクエスト有無
		public bool IsIrqRequest()
		{
			return m_IrqReq.IsIrqRequest();
		}

		// マップ演出要求をキャンセル(リクエストされてたら fall back) .
		public void CancelEventCommand()
		{
			m_IrqReq.CancelEventCommand();
		}

		public void RequestDebugCommand(RoomActionCommand pcmd)
		{
			m_IrqReq.RequestDebugCommand(pcmd);
		}

		// マップ演出を要求する.
		public void RequestIrqCommand(RoomActionCommand pcmd)
		{
			m_IrqReq.RequestIrqCommand(pcmd);
		}

		public void CharaDelete()
		{
			m_Builder.DetachSortObject(this);

			if (m_BaseHandle != null) {
				// The model is returned to the global character manager before this room entry is
				// removed from the room's own manager.
				SingletonMonoBehaviour<GameSystem>.Inst.CharaMng.DestroyChara(m_BaseHandle);
			}
			m_CharaManager.DeleteCharacter(m_ManageID, false);

			m_Active = false;
		}

		public override void SetGridPosition(int fgridx, int fgridy, int floorID)
		{
			m_BlockData.SetPos(fgridx, fgridy);

			// The tile position is offset by the origin of the floor in m_FloorID, and z is reset
			// to 0 until SortingOrderChara next sets the depth.
			Vector2 tmpFloorPos = m_Builder.GetFloorPos(m_FloorID);

			Vector2 rpos = RoomUtility.GridToTilePos(fgridx, fgridy);

			if (m_OwnerTrs != null) {
				m_OwnerTrs.localPosition = new Vector3(rpos.x + tmpFloorPos.x, rpos.y + tmpFloorPos.y, 0.0f);
			}
		}

		protected void SetPosition(Vector2 fpos)
		{
			// Unlike SetGridPosition, this moves the character handle rather than m_OwnerTrs and
			// adds no floor offset.
			Vector3 tmpPos = RoomUtility.GridToTilePos(fpos.x, fpos.y);
			m_BaseHandle.CacheTransform.localPosition = tmpPos;
			m_BlockData.SetPos(fpos.x, fpos.y);
		}

		public void PushAction()
		{
		}

		public void PopAction()
		{
		}

		public override bool TouchAction(eTouchStep fstep, IRoomObjectControll.ObjTouchState fgrid)
		{
			var fRet = true;

			// The mission unlock runs on every touch step, before any branch.
			MissionManager.UnlockAction(eXlsMissionSeg.Room, eXlsMissionRoomFuncType.CharaTouch);

			if (m_DebugKey == true) {
				// Debug drag works only on floor 0 and not during an object event; m_TouchOffset
				// stores how far the finger started from the character's screen position, so
				// dragging does not make the character jump to the finger.
				if (FloorID == 0 && m_Mode != RoomCharaActMode.eMode.ObjEvent) {
					switch (fstep) {
					case eTouchStep.Begin:
						{
							m_TouchStepUp = true;
							m_TouchToProfile = false;
							m_TouchTime = 0.0f;

							m_Builder.SetCameraToDebugMode(true);

							Vector3 tmpScreenPos = Camera.main.WorldToScreenPoint(transform.position);
							m_TouchOffset = tmpScreenPos;
							m_TouchOffset = fgrid.m_TouchStart - m_TouchOffset;
						}
						break;
					case eTouchStep.Drag:
						if (m_TouchStepUp == true) {
							// ドラッグさせる処理
							IVector3 fpos;
							Vector2 mpos = fgrid.m_NowTouch - m_TouchOffset;
							fpos = new IVector3(0, 0, 0);
							// The finger position minus the stored offset is projected onto floor
							// 0, and the character snaps to that grid cell when the projection
							// succeeds.
							if (m_Builder.GetFloorPoint(ref fpos, mpos, transform.position, 0, RoomBuilder.eEditObject.Floor)) {
								SetGridPosition(fpos.x, fpos.y, 0);
							}

							RequestIdleMode();
						} else {
							m_TouchStepUp = true;
							m_TouchTime = 0.0f;

							m_Builder.SetCameraToDebugMode(true);

							Vector3 tmpScreenPos = Camera.main.WorldToScreenPoint(transform.position);
							m_TouchOffset = tmpScreenPos;
							m_TouchOffset = fgrid.m_TouchStart - m_TouchOffset;
						}
						break;
					case eTouchStep.End:
						m_TouchStepUp = false;

						m_Builder.SetCameraToDebugMode(false);
						break;
					case eTouchStep.Cancel:
						fRet = false;
						m_Builder.SetCameraToDebugMode(false);
						break;
					case eTouchStep.RayCheck:
						if (m_TouchStepUp == true) {
							// ドラッグさせる処理
							IVector3 fpos;
							Vector2 mpos = fgrid.m_NowTouch - m_TouchOffset;
							fpos = new IVector3(0, 0, 0);
							if (m_Builder.GetFloorPoint(ref fpos, mpos, transform.position, 0, RoomBuilder.eEditObject.Floor)) {
								SetGridPosition(fpos.x, fpos.y, 0);
							}

							RequestIdleMode();
						} else {
							m_TouchStepUp = true;
							m_TouchTime = 0.0f;
							RequestIdleMode();

							m_Builder.SetCameraToDebugMode(true);

							Vector3 tmpScreenPos = Camera.main.WorldToScreenPoint(transform.position);
							m_TouchOffset = tmpScreenPos;
							m_TouchOffset = fgrid.m_TouchStart - m_TouchOffset;
						}

						// RayCheck reports false even while it drags.
						fRet = false;
						break;
					}
				}
			} else {
				switch (fstep) {
				case eTouchStep.Begin:
					m_TouchStepUp = true;
					m_TouchToProfile = false;
					m_TouchTime = 0.0f;
					PushAction();
					break;
				case eTouchStep.Drag:
					if (m_TouchStepUp == true) {
						// Hold time only grows while Drag steps arrive. Once it reaches 0.5 s, the
						// profile request is sent a single time per press, and m_TouchToProfile
						// blocks both repeats and the tap action on release.
						m_TouchTime += Time.deltaTime;
						if (m_TouchTime >= 0.5f) {
							if (m_TouchToProfile == false) {
								// プロフィールを開く
								RoomComUI openui = new RoomComUI();
								// A ManageID of -1 opens the view-only character UI instead of the
								// touch UI.
								if (m_ManageID != -1) {
									openui.m_OpenUI = eRoomUICategory.CharaTouch;
								} else {
									openui.m_OpenUI = eRoomUICategory.CharaView;
								}
								openui.m_ManageID = m_ManageID;
								openui.m_CharaID = m_CharaID;
								openui.m_SelectHandle = this;
								m_Builder.SendActionToMain(openui);
							}

							m_TouchToProfile = true;
							PopAction();
						}
					} else {
						m_TouchStepUp = true;
						m_TouchToProfile = false;
						m_TouchTime = 0.0f;
						PushAction();
					}
					break;
				case eTouchStep.End:
					if (m_TouchStepUp == true) {
						// A short tap on floor 0 queues an Action interrupt whose ParamI1, 2,
						// CheckNextUpdate reads as an eTweetAction; on other floors the tap only
						// raises the wake-up flag.
						if (FloorID == 0) {
							if (m_TouchToProfile == false) {
								// インタラプトを投げる
								RoomActionCommand penterrequest = new RoomActionCommand();
								penterrequest.m_Command = RoomActionCommand.eActionCode.Action;
								penterrequest.m_ParamI1 = 2;
								RequestIrqCommand(penterrequest);
							}
						} else {
							SetWakeUpAction(true);
						}

						m_TouchStepUp = false;
					}
					m_TouchToProfile = false;
					PopAction();
					break;
				case eTouchStep.Cancel:
					PopAction();
					m_TouchToProfile = false;
					m_TouchStepUp = false;
					break;
				}
			}

			return fRet;
		}

		public bool IsSetUpModel()
		{
			if (m_OwnerTrs != null) {
				return true;
			}
			return false;
		}

		public override void SetBaseColor(Color fcolor)
		{
			m_BaseColor = fcolor;
			if (m_BaseAnime != null) {
				m_BaseAnime.ChangeMeshColor(m_BaseColor, m_BaseColor, 0.0f);
			}
		}

		void Awake()
		{
			base.Awake();

			// Routes the base class sort callback to SortingOrderChara, and creates the interrupt
			// queue that every request method relies on.
			SetSortingOrder = SortingOrderChara;
			m_Category = eRoomObjectCategory.Num;

			m_IrqReq = new RoomCharaEventReq();
		}

		//-------------------------------------------------------------------------
		protected void InitChara()
		{
		}

		//-------------------------------------------------------------------------
		/// キャラクターのモードを取得
		public RoomCharaActMode.eMode GetActMode()
		{
			return m_Mode;
		}

		//-------------------------------------------------------------------------
		/// キャラクターのセットアップ
		public void Setup(CharacterHandler charaHndl)
		{
			// Order matters here: the acts must exist before ChangeMode and before the acts are
			// used, m_BlockData must exist before SetUpObjectKey, and the anime map needs the
			// character ID from the handle.
			m_BaseHandle = charaHndl;

			m_IdleAct = new RoomCharaActIdle();
			m_MoveAct = new RoomCharaActMove();
			m_ObjAct = new RoomCharaActObject();
			m_RejoiceAct = new RoomCharaActRejoice();
			m_EnjoyAct = new RoomCharaActEnjoy();
			m_TweetAct = new RoomCharaActTweet();
			m_RoomOutAct = new RoomCharaActRoomOut();
			m_SleepAct = new RoomCharaActSleep();

			// None -> Idle (直接セットはできない)
			ChangeMode(RoomCharaActMode.eMode.None, m_IdleAct);

			m_BlockData = new RoomBlockData();
			m_BlockData.SetLinkObject(this);

			SetUpObjectKey(charaHndl.gameObject);

			DatabaseManager pdatabase = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;

			CharacterListDB_Param param = pdatabase.CharaListDB.GetParam(m_BaseHandle.CharaID);

			// The body ID is shifted by one before building the animation map.
			m_AnimeMap = RoomAnimePlay.CreateAnimeMap(param.m_BodyID + 1);

			m_NextMode = new RoomCharaActMode();
			m_NextMode.ResetNextActionPer(RoomCharaActMode.eMode.Idle);

			m_ObjSearch = new RoomCharaObjSearch(4);
		}

		//-------------------------------------------------------------------------
		/// キャラクターの破棄
		public override void Destroy()
		{
			m_BaseHandle = null;
			m_Builder = null;
			m_AStar = null;
			m_BlockData = null;

			if (m_AnimeMap != null) {
				m_AnimeMap = null;
			}

			m_Mode = RoomCharaActMode.eMode.None;
		}

		//-------------------------------------------------------------------------
		//	private
		//-------------------------------------------------------------------------
		RoomCharaActMode.eMode m_Mode = RoomCharaActMode.eMode.None;

		//-------------------------------------------------------------------------
		/// 引数のキャラクターモードへ変更
		private bool ChangeMode(RoomCharaActMode.eMode fmode, IRoomCharaAct pcall)
		{
			// Returns true when the mode actually changes: None to Idle gives true, Idle to Idle
			// gives false.
			bool rsame = (m_Mode == fmode) ? false : true;

			m_Mode = fmode;
			m_CallUpdate = pcall;

			return rsame;
		}

		public bool CheckExistAnyOnCurrent(int floorid)
		{
			bool ret = false;

			if (m_FloorID == floorid) {
				// Only on the character's own floor, and only when the move act's IsMoveCost check
				// is true, is the current act cancelled with its flag set. The character is then
				// moved to a free grid cell and put back into idle; the method returns that check.
				ret = m_MoveAct.IsMoveCost(this);
				if (ret) {
					if (m_CallUpdate != null) {
						m_CallUpdate.CancelMode(this, true);
					}

					Vector2 pos = m_GridState.CalcFreeMovePoint();
					Vector2 wvec = RoomUtility.GridToTilePos(pos.x, pos.y);
					SetCurrentPos((Vector3)wvec, (int)pos.x, (int)pos.y);

					RequestIdleMode();
				}
			}

			return ret;
		}

		/// Idleモードへのリクエスト
		public void RequestIdleMode(float foffset = 1.0f)
		{
			if (m_CallUpdate != null) {
				m_CallUpdate.CancelMode(this);
			}

			if (m_IdleAct != null) {
				// The idle act is told whether the mode changed, so a repeated idle request can be
				// handled differently from a fresh one.
				bool isSame = ChangeMode(RoomCharaActMode.eMode.Idle, m_IdleAct);
				m_IdleAct.RequestIdleMode(this, isSame);
			}
		}

		//-------------------------------------------------------------------------
		/// 移動モードへのリクエスト
		private void RequestMoveMode(Vector2 fendPos)
		{
			// If the move act cannot accept the target, the character goes idle instead of
			// changing mode.
			if (m_MoveAct.RequestMoveMode(this, fendPos)) {
				ChangeMode(RoomCharaActMode.eMode.Move, m_MoveAct);
			} else {
				RequestIdleMode();
			}
		}

		//-------------------------------------------------------------------------
		/// 物体用アニメーションモードへのリクエスト
		private bool RequestObjectEvent(IRoomObjectControll roomObjHndl)
		{
			bool rcode = m_ObjAct.RequestObjectAct(this, roomObjHndl);
			if (rcode == true) {
				ChangeMode(RoomCharaActMode.eMode.ObjEvent, m_ObjAct);
			}

			// The search state is cleared whether or not the object act was accepted.
			m_ObjSearch.ClearSearchInfo();

			return rcode;
		}

		/// 物体イベント動作を中止する
		public void AbortObjEventMode()
		{
			if (m_CallUpdate != null) {
				// Idle follows only when the current act agrees to cancel; with no act at all,
				// idle is requested straight away.
				if (m_CallUpdate.CancelMode(this)) {
					RequestIdleMode();
				}
			} else {
				// 中に入るのはありえないけど
				RequestIdleMode();
			}
		}

		public bool RequestSleep(int factionno)
		{
			bool tmpval = m_SleepAct.RequestSleep(this, factionno);
			if (tmpval == false) {
				RequestIdleMode();
			} else {
				ChangeMode(RoomCharaActMode.eMode.Sleep, m_SleepAct);
			}

			m_ObjSearch.ClearSearchInfo();

			return tmpval;
		}

		/// 次のモード更新
		protected void CheckNextUpdate()
		{
			// The roll is drawn up front but is used only by the weighted branch.
			float nsper = UnityEngine.Random.Range(0.0f, 100.0f);

			// インタラプトがフェールバック以外
			if (m_IrqReq.IsIrqRequest() == true) {
				// Interrupts take priority and are cleared once handled. Walk and Jump read grid
				// coordinates from ParamI1 and ParamI2; Action, Erase and Sleep read ParamI1.
				switch (m_IrqReq.GetCommand().m_Command) {
				case RoomActionCommand.eActionCode.Non:
					break;
				case RoomActionCommand.eActionCode.Stop:
					RequestIdleMode();
					break;
				case RoomActionCommand.eActionCode.Walk:
					Vector2 pos;
					pos.x = m_IrqReq.GetCommand().m_ParamI1;
					pos.y = m_IrqReq.GetCommand().m_ParamI2;
					RequestMoveMode(pos);
					break;
				case RoomActionCommand.eActionCode.Jump:
					Vector2 npos;
					npos.x = m_IrqReq.GetCommand().m_ParamI1;
					npos.y = m_IrqReq.GetCommand().m_ParamI2;
					// Jump teleports to the cell without pathfinding, then goes idle.
					SetPosition(npos);
					RequestIdleMode();
					break;
				case RoomActionCommand.eActionCode.Action:
					switch ((RoomActionCommand.eTweetAction)m_IrqReq.GetCommand().m_ParamI1) {
					case RoomActionCommand.eTweetAction.Idle:
						RequestIdleMode();
						break;
					case RoomActionCommand.eTweetAction.Enjoy:
						m_EnjoyAct.RequestEnjoyMode(this);
						ChangeMode(RoomCharaActMode.eMode.Enjoy, m_EnjoyAct);
						break;
					case RoomActionCommand.eTweetAction.Tweet:
						m_TweetAct.RequestTweetMode(this);
						ChangeMode(RoomCharaActMode.eMode.Tweet, m_TweetAct);
						break;
					case RoomActionCommand.eTweetAction.Rejoice:
						m_RejoiceAct.RequestRejoiceMode(this);
						ChangeMode(RoomCharaActMode.eMode.Rejoice, m_RejoiceAct);
						break;
					}
					break;
				case RoomActionCommand.eActionCode.Event:
					RequestObjectEvent(m_ObjSearch.CalcObjectEventFromCurrentPos(m_Builder, this, m_FloorID));
					break;
				case RoomActionCommand.eActionCode.Erase:
					m_RoomOutAct.RequestRoomOut(this, m_IrqReq.GetCommand().m_ParamI1);
					ChangeMode(RoomCharaActMode.eMode.RoomOut, m_RoomOutAct);
					break;
				case RoomActionCommand.eActionCode.Sleep:
					RequestSleep(m_IrqReq.GetCommand().m_ParamI1);
					break;
				}

				m_IrqReq.ClrCommand();
			} else if (m_IrqReq.IsDebugMode() == true) {
				RequestIdleMode();
			} else {
				// ％による継続.
				for (int i = 0; i < m_NextMode.m_NextActionNum; i++) {
					// Weighted pick: with weights Idle 50, Move 30 and Enjoy 20, a roll of 65
					// leaves 15 after Idle and -15 after Move, so Move is chosen.
					nsper -= m_NextMode.m_NextActionPer[i].m_Per;
					if (nsper <= 0.0f) {
						bool neventok = true;

						switch (m_NextMode.m_NextActionPer[i].m_Type) {
						case RoomCharaActMode.eMode.None:
						case RoomCharaActMode.eMode.Idle:
							RequestIdleMode();
							break;
						case RoomCharaActMode.eMode.Move:
							Vector2 pendPos = m_GridState.CalcFreeMovePoint();
							RequestMoveMode(pendPos);
							break;
						case RoomCharaActMode.eMode.Tweet:
							RequestIdleMode();
							break;
						case RoomCharaActMode.eMode.Enjoy:
							m_EnjoyAct.RequestEnjoyMode(this);
							ChangeMode(RoomCharaActMode.eMode.Enjoy, m_EnjoyAct);
							break;
						case RoomCharaActMode.eMode.Rejoice:
							m_RejoiceAct.RequestRejoiceMode(this);
							ChangeMode(RoomCharaActMode.eMode.Rejoice, m_RejoiceAct);
							break;
						case RoomCharaActMode.eMode.ObjEvent:
							neventok = RequestObjectEvent(m_ObjSearch.CalcObjectEventFromCurrentPos(m_Builder, this, m_FloorID));
							break;
						case RoomCharaActMode.eMode.Max:
							break;
						}

						if (neventok == true) {
							m_NextMode.ResetNextActionPer(m_Mode);
							break;
						} else {
							// A refused object event gives its weight back, so the walk moves on
							// to the next entry. With ObjEvent 40 and Idle 60 and a roll of 10,
							// the refusal restores 10, and Idle then takes it.
							nsper += m_NextMode.m_NextActionPer[i].m_Per;
						}
					}
				}
			}

			// The request state is cleared on every call, whichever branch ran.
			m_IrqReq.ClearReq();
		}
	}
}
