/*
 * Drives the town scene as a per-frame state machine. Prepare starts it, and Update then steps
 * through stages that wait on networking, the field map, sound and build-point data. Once those
 * are ready it queues the field and every saved building, creates the character markers and
 * settles in Main. Build and event commands all go through one queue, which runs at the end of
 * each Update. In Main, touches are raycast against the TownObject layer to select handles, while
 * the selection modes let the player pick free or occupied area and buffer points and send the
 * result out through OnEventSend. The hour is rechecked to switch between two time-category model
 * sets, and a preload-then-rebuild path tears the models down and builds them again.
 */
using Star;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Star
{
	public class TownBuilder : MonoBehaviour
	{
		//ビルドルール
		// 読み込みは1回のみ
		// 1セットのみしか読み込まないように
		public class SyncResult
		{
			/// <summary>
			/// Either generated by CreateSyncKey or passed in by the caller; every lookup acts on
			/// the first entry with this value.
			/// </summary>
			public int m_UID;       //管理ＩＤ
			public bool m_Sync;		//オープンする準備が完了した
		}

		//町のビルドに使用するツリーやオブジェの状態
		public class ActiveBuildPakage
		{
			//ビルドオブジェの展開ポイント
			public TownBuildTree m_BuildTrees = null;

			//マップ情報
			public ITownObjectHandler m_TownField = null;
			//キャラの拠点配置
			public List<BindTownCharaMap> m_CharaBuildBind = new List<BindTownCharaMap>();
		}

		/// <summary>
		/// Prepare_First through Prepare_Final are the consecutive values 0 to 4, which IsPreparing
		/// relies on when it tests the range; None (-1) is the only state Prepare accepts, and
		/// Destroy restores it.
		/// </summary>
		public enum eMode
		{
			None = -1,
			Prepare_First = 0,  //キャラなどのマスターを取得して以降の下準備
			Prepare_FieldObject,        //フィールドマップ起動
			Prepare_BuildObjects_Wait,  //ビルドオブジェクト起動
			Prepare_CharaObject_Wait,   //キャラオブジェクト起動
			Prepare_Final,      //最後の設置
			Main,               //通常ビルダーモード
			RebuildMode,        //反映モード

			MenuMode,           //メニューを開いてビルダーを停止しているモード
			FreeBufSelect,  //空バッファ選択
			BufSelect,      //バッファ選択
			FreeAreaSelect, //空エリア選択
			AreaSelect,     //エリア選択
			Num
		};

		/// <summary>
		/// Chooses which points SetBuildPointsEnable opens for picking and which selection mode it
		/// enters; Close goes back to Main.
		/// </summary>
		public enum eSelectType
		{
			FreeArea = 0,   //空エリアを選択
			MaskArea,       //マスクエリアを選択
			FreeBufPoint,   //空バッファポイントを選択
			MaskBufPoint,   //マスクバッファポイントを選択
			Close,			//選択を閉じる
		}

		/// <summary>
		/// Buffers the timing messages written during preparation so they reach the Unity log
		/// together when DebugOut runs on entering Main.
		/// </summary>
		public class DebugLogUp
		{
			public List<string> m_List = new List<string>();
			public void Logs(string fmsg)
			{
				m_List.Add(fmsg);
			}
			public void DebugOut()
			{
				for (int i = 0; i < m_List.Count; i++) {
					Debug.Log(m_List[i]);
				}
			}
		}

		//イベントキュー
		TownEventQue m_EventQue = null;

		//準備完了待ちのイベント
		List<SyncResult> m_SyncResult = new List<SyncResult>();
		/// <summary>
		/// Counter behind generated sync keys; CreateSyncKey describes how it wraps.
		/// </summary>
		int m_SyncUID = 0;

		//モデルキャッシュ
		private TownResourceObjectData m_CharaCache = null;
		//Huｄ制御
		TownHudMessageControll m_HudMsgCtrl = null;
		//マーカー用キャッシュ
		[SerializeField] TownCacheObjectData m_MarkerCache;

		//現在起動してるモード
		private eMode m_Mode = eMode.None;
		//管理番号
		private long m_UserTownMngID;

		//現在町グラフィックに反映されているモデル
		public ActiveBuildPakage m_ActPakage = null;
		//ゲームカメラ
		public TownCamera m_GameCamera = null;
		DebugLogUp m_Log = new DebugLogUp();

		//キャラ管理獲てい情報
		TownCharaManager m_CharaManager = null;

		/// <summary>
		/// One-shot action keys: SetEventActeiveKey appends one and IsEventActiveKey consumes the
		/// first match.
		/// </summary>
		List<int> m_ActionKey = new List<int>();

		//メニュータッチ制御
		bool m_MenuActive = false;
		/// <summary>
		/// True once the start of the current touch has been handled by UpdateMain; it is cleared
		/// on release, by CancelSelectObject and when a menu opens.
		/// </summary>
		bool m_MouseFirstTouch = false;
		/// <summary>
		/// Number of UpdateMain calls to keep ignoring touches after a menu opens; SetMenuActive
		/// sets it to 2 and UpdateMain counts it down to 0.
		/// </summary>
		int m_MenuTouchLock = 0;

		//トレーニングアイコン
		public GameObject m_TraningIcon = null;

		TownEffectManager m_EffectMng = null;

		//時刻が処理しているか
		[NonSerialized]
		public byte m_TimeCategory = 0;
		/// <summary>
		/// Hour seen at the last clock check. m_TimeCategory above is 1 for hours 18 through 5 and
		/// 0 otherwise, and it is passed into every handle setup and model path.
		/// </summary>
		public int m_TimeCheckHour = 0;

		//デバッグ用データ
		public GameObject m_DebugTownData = null;

		//カメラ
		Camera m_Camera;

		//オーナー
		TownMain m_Owner = null;

		//デバッグタイマー
		float m_DebugTimes = 0;
		/// <summary>
		/// This frame counter and m_DebugTimes grow in every Update and appear in the timing log;
		/// PreLoadResource resets both.
		/// </summary>
		int m_Count = 0;

		/// <summary>
		/// Caches the main camera used by every touch raycast and sets up the object resource
		/// manager on this GameObject before any preparation runs.
		/// </summary>
		void Awake()
		{
			m_Camera = UnityEngine.Camera.main;

			m_SyncResult = new List<SyncResult>();
			m_HudMsgCtrl = new TownHudMessageControll();

			ObjectResourceManager.SetUpManager(gameObject);
		}

		/// <summary>
		/// The owner is read only in Main, to decide when the hourly time-category check runs.
		/// </summary>
		public void SetOwner(TownMain owner) {
			m_Owner = owner;
		}

		/// <summary>
		/// 現在の解放レべルの取得
		/// </summary>
		public int GetSceneLevel()
		{
			// Takes the last chapter ID, adds one if its Normal difficulty is cleared, then
			// subtracts one, clamped at 0. The town level wins if it is larger. Example: last
			// chapter 5 cleared gives 5, and not cleared gives 4; with a town level of 6 the
			// result is 6.
			int rate = 0;
			QuestManager qman = GameSystem.Inst.QuestMng;
			rate = qman.GetLastChapterID();

			if (qman.IsClearChapterDifficulty(rate, QuestDefine.eDifficulty.Normal)) {
				rate++;
			}
			rate = Mathf.Max(0, rate -1);

			if (GameSystem.Inst.UserDataMng.UserTownData.Level > rate) {
				rate = GameSystem.Inst.UserDataMng.UserTownData.Level;
			}
			return rate;
		}

		/// <summary>
		/// Only valid once Prepare_First has created m_ActPakage; the same holds for every method
		/// below that reads m_ActPakage.
		/// </summary>
		public void SetFieldMap(ITownObjectHandler phandle)
		{
			m_ActPakage.m_TownField = phandle;
		}

		public TownBuildTree		GetBuildTree(){
			return m_ActPakage.m_BuildTrees;
		}

		//キャラのマーカービルドツリーを取得
		public BindTownCharaMap		GetCharaBind( long fmngid , bool fcreate = true){

			// Searches linearly by manage ID. If nothing matches and fcreate is true, a new
			// binding is created and appended, so repeated calls with the same ID return the same
			// object. Null comes back only when fcreate is false and no binding exists.
			BindTownCharaMap pbind = null;

			for (int i = 0; i < m_ActPakage.m_CharaBuildBind.Count; i++)
			{
				if( m_ActPakage.m_CharaBuildBind[i].m_ManageID == fmngid )
				{
					pbind = m_ActPakage.m_CharaBuildBind[i];
					break;
				}
			}

			//作成指定されているなら
			if (pbind == null && fcreate ) {
				//作成して登録する
				pbind = new BindTownCharaMap(fmngid, this );
				m_ActPakage.m_CharaBuildBind.Add(pbind);
			}
			return pbind;
		}

		/// <summary>
		/// マーカーゲージの取得
		/// </summary>
		public GameObject	GetMakerGauge()
		{
			// Markers come from the serialized cache, which Initialize sets up under this
			// transform; hand them back through ReleaseMakerGauge.
			return m_MarkerCache.GetNextObjectInCache();
		}
		public void ReleaseMakerGauge(GameObject pobj)
		{
			m_MarkerCache.FreeObjectInCache(pobj);
		}


		/// <summary>
		/// 町のオブジェの取得
		/// </summary>
		public GameObject	GetGeneralObj(eTownObjectType fobjid)
		{
			// The object type's integer value picks the entry in the town object database that
			// Initialize loads; return the object through ReleaseCharaMarker so it goes back to
			// the same cache.
			return m_CharaCache.GetNextObjectInCache((int)fobjid );
		}
		public void		ReleaseCharaMarker(GameObject pobj)
		{
			m_CharaCache.FreeObjectInCache(pobj);
		}


		/// <summary>
		/// キャラHUDを取得
		/// </summary>
		public GameObject		GetCharaHudObj()
		{
			// HUD objects are drawn from the same cache as town objects, using the Useful content
			// ID, and are returned through ReleaseCharaHudObj.
			return m_HudMsgCtrl.GetHudObject(m_CharaCache, (int)HudMessageDefine.eContentID.Useful);
		}
		public void		ReleaseCharaHudObj(GameObject pobj)
		{
			m_HudMsgCtrl.ReleaseHudObject(m_CharaCache , pobj);
		}

		/// <summary>
		/// トレーニングアイコンを取得
		/// </summary>
		public GameObject GetMenuIcon(eTownMenuType ftype)
		{
			return m_TraningIcon;
		}



		/// <summary>
		/// Runs the current mode's step and then flushes the command queue. Commands queued during
		/// this frame's step therefore run in the same frame.
		/// </summary>
		void Update()
		{
			m_DebugTimes += Time.deltaTime;
			m_Count++;
			switch (m_Mode)
			{
			case eMode.Prepare_First:
				// Nothing else starts until the network manager created by Prepare reports ready;
				// until then this case repeats every frame.
				if (TownNetComManager.IsSetUp())
				{
					m_Log.Logs(string.Format("TownSetTime Start = {0} : {1}\n", m_DebugTimes , m_Count));
					SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.LoadCueSheet(eSoundCueSheetDB.Town);
					//まずはフィールドマップの作成
					FieldMapManager.CheckWakeUpObject(gameObject);

					m_EffectMng = TownEffectManager.CreateEffectManager(gameObject);
					m_EffectMng.SetEffectList("Prefab/Town/Effect/EffectDatabase");

					TownBuildPointUtil.DatabaseSetUp();

					// The queue is created here, so BuildRequest and EventRequest only work after
					// this stage has run.
					m_EventQue = new TownEventQue(TownEventQue.eMaxCommad.Command_60);

					m_Mode = eMode.Prepare_FieldObject;
					m_TimeCategory = 0;
					MissionManager.SetPopUpActive(eXlsPopupTiming.PopChara, true);
					// Hours 18 and later, and hours before 6, select time category 1; for example,
					// hour 23 gives 1 and hour 6 gives 0.
					m_TimeCheckHour = ScheduleTimeUtil.GetManageUnixTime().Hour;
					if (m_TimeCheckHour >= 18 || m_TimeCheckHour < 6)
					{
						m_TimeCategory = 1;
					}
					// A fresh package is created each time this stage runs, which happens again
					// only after Destroy and a new Prepare.
					m_ActPakage = new ActiveBuildPakage();
				}
				break;
			case eMode.Prepare_FieldObject:
				// Waits for the field map, the town cue sheet and the build point database, all
				// started in the previous stage.
				if (FieldMapManager.IsSetUp() &&
				    !SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.IsLoadingCueSheets() &&
				    TownBuildPointUtil.IsSetUp())
				{
					m_Log.Logs(string.Format("TownSetTime FieldMapUp = {0} : {1}\n", m_DebugTimes, m_Count));
					//ビルドオブジェ作成
					FieldMapManager.EntryBuildCallback(CallbackBuildUp, CallbackChangePoint);
					// The build callbacks are registered before any build request is made. The
					// tree must exist before the queued commands run at the end of this frame.
					m_ActPakage.m_BuildTrees = new TownBuildTree(this);

					//フィールドオブジェクトを起動
					TownBuildUpFieldParam buildup = new TownBuildUpFieldParam(0, m_TimeCategory, this);
					// The field object is queued ahead of the saved buildings, so it runs first in
					// the flush.
					BuildRequest(buildup);

					UserTownData usertown = GameSystem.Inst.UserDataMng.UserTownData;
					int num = usertown.GetBuildObjectDataNum();
					// Queues each saved building with its stored point, manage ID and object ID;
					// entries that IsDebugCodeCheck rejects are skipped.
					for( int i = 0; i < num; i++ )
					{
						UserTownData.BuildObjectData pobj = usertown.GetBuildObjectDataAt(i);
						if (pobj != null) {
							//デバッグコードだったら飛ばす
							if (!IsDebugCodeCheck(pobj)) { continue; }
							//ビルドオーダー
							TownBuildUpBufParam objbuild = new TownBuildUpBufParam(pobj.m_BuildPointIndex, pobj.m_ManageID, pobj.m_ObjID, true, null);
							BuildRequest(objbuild);
						}
					}
					m_Mode = eMode.Prepare_BuildObjects_Wait;
				}
				break;
			case eMode.Prepare_BuildObjects_Wait:
				// Stays in this stage for as long as the queue reports commands.
				if (m_EventQue.GetComCommandNum() > 0)
				{
					//まだビルド作業中
					break;
				}
				//キャラを明示する
				m_Log.Logs(string.Format("TownSetTime TownObjUp = {0} : {1}\n", m_DebugTimes, m_Count));

				// The character manager is created only once. After a rebuild it already exists,
				// so the characters are not added a second time.
				if (m_CharaManager == null)
				{
					//まずキャラの管理表を
					m_CharaManager = new TownCharaManager(this);
					//キャラマーカーの作成
					UserDataManager umng = GameSystem.Inst.UserDataMng;
					int num = umng.UserFieldChara.GetRoomInCharaNum();
					for (int i = 0; i < num; i++)
					{
						m_CharaManager.AddCharacter(umng.UserFieldChara.GetRoomInCharaAt(i).ManageID, true, false);
					}
				}
				m_Mode = eMode.Prepare_CharaObject_Wait;
				break;
			case eMode.Prepare_CharaObject_Wait:
				m_Log.Logs(string.Format("TownSetTime TownCharaUp = {0} : {1}\n", m_DebugTimes, m_Count));
				// The frame rate drops to 30 once the town is ready; preparation, rebuild and
				// preload run at 60.
				Application.targetFrameRate = 30;
				m_Mode = eMode.Main;
				MissionManager.SetPopUpActive(eXlsPopupTiming.PopTown, true);
				// Writes out the timing log collected during preparation.
				m_Log.DebugOut();
				break;
			case eMode.Main:
				UpdateMain();

				// The hour is rechecked only when the owner is in its idle step with a town UI, or
				// its home step with a home UI, and that UI's CheckRaycast passes.
				if (m_Owner != null) {
					bool isIdle = m_Owner.IsIdleStep() && m_Owner.TownUI != null;
					bool isHome = m_Owner.IsHomeStep() && m_Owner.HomeUI != null;

					if (isIdle && m_Owner.TownUI.CheckRaycast()) {
						CheckTimeBuilding();
					}
					else if (isHome && m_Owner.HomeUI.CheckRaycast())
					{
						CheckTimeBuilding();
					}
				}
				
				break;
			// Frees the build tree and field, then re-enters Prepare_FieldObject so the field and
			// saved buildings are built again with the current time category.
			case eMode.RebuildMode:
				//町のオブジェの削除
				ModelDestory();
				m_Mode = eMode.Prepare_FieldObject;
				Application.targetFrameRate = 60;
				break;
			// MenuMode does nothing, so touches are ignored until SetUIMode(false) or a selection
			// Close returns to Main.
			case eMode.MenuMode:
				break;
			case eMode.FreeBufSelect:
			case eMode.BufSelect:
				UpdateBufSelect();
				break;
			case eMode.FreeAreaSelect:
			case eMode.AreaSelect:
				UpdateAreaSelect();
				break;	
			}

			//イベントイスの着火させる
			FlushEventRequest();
		}
		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			// Must run before any cache getter; it loads the town object database used by
			// GetGeneralObj and the HUD getters.
			m_CharaCache = new TownResourceObjectData();
			m_CharaCache.Initialize("Prefab/Town/Object/TownObjectDatabase");

			//マーカーのキャッシュ
			m_MarkerCache.Initialize(this.transform);
		}

		public void OnDestroy()
		{
			ObjectResourceManager.ReleaseCheck();
		}

		//モデルを解放
		void ModelDestory()
		{
			// Each part is destroyed and set to null on its own, so a second call skips the parts
			// already cleared.
			if (m_ActPakage.m_BuildTrees != null) {
				m_ActPakage.m_BuildTrees.Destroy();
				m_ActPakage.m_BuildTrees = null;
			}
			if (m_ActPakage.m_TownField != null) {
				m_ActPakage.m_TownField.Destroy();
				// The field handle's own cleanup runs before its GameObject is destroyed through
				// the resource manager.
				ObjectResourceManager.ObjectDestroy(m_ActPakage.m_TownField.gameObject, true);
				m_ActPakage.m_TownField = null;
			}
		}

		/// <summary>
		/// 町の開放
		/// </summary>
		public void Destroy()
		{
			// Undoes preparation: releases the models, characters, field store, build point
			// database, effects, cue sheet and object cache. The mode returns to None so that
			// Prepare can start again.
			Application.targetFrameRate = 30;
			//フィールド管理の解放
			MissionManager.SetPopUpActive(eXlsPopupTiming.PopTown, false);
			ModelDestory();

			if (m_CharaManager != null)
			{
				m_CharaManager.Release();
				m_CharaManager = null;
			}
			FieldMapManager.StoreRelease();
			
			//ビルドポイント用リソース
			TownBuildPointUtil.DatabaseRelease();
			TownEffectManager.ReleaseEffectManager(m_EffectMng);

			m_Mode = eMode.None;

			SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.UnloadCueSheet(eSoundCueSheetDB.Town);

			if (m_CharaCache != null) {
				m_CharaCache.Destroy();
			}

			//町で使用したオブジェクトリソースの明示
			ObjectResourceManager.ReleaseCheck();
		}

		/// <summary>
		/// アクティブ確認
		/// </summary>
		public bool Prepare()
		{
			// Starts only from None and returns false if preparation or the main loop is already
			// running; the real work happens over later Update frames.
			if (m_Mode != eMode.None) { return false; }
			m_Log.Logs(string.Format("TownSetTime Active = {0} : {1}\n", m_DebugTimes, m_Count));
			Application.targetFrameRate = 60;
			m_Mode = eMode.Prepare_First;

			//UserDataのユーティリティーリンクアップ
			UserDataUtil.LinkUpUtil();

			// Starts the network manager whose readiness Prepare_First waits for.
			TownNetComManager.SetUpManager(gameObject,
				GameSystem.Inst.UserDataMng.UserTownData.IsSetUpConnect());
			return true;
		}

		public bool IsPreparing()
		{
			return (int)m_Mode >= (int)eMode.Prepare_First && (int)m_Mode <= (int)eMode.Prepare_Final;
		}
		//DBとして作成しているデータを調査する
		private bool IsDebugCodeCheck(UserTownData.BuildObjectData pobj)
		{
			//フィールドが入っていないのは無し
			if(pobj.m_BuildPointIndex == 0 && pobj.m_ObjID != 0 )
			{
				// A building with an object ID but build point index 0 is rejected. For example,
				// point 0 with object 12 gives false, while point 0 with object 0, or point 3 with
				// object 12, gives true.
				return false;
			}
			return true;
		}

		/// <summary>
		/// イベントを起動するためのキーを作る
		/// </summary>
		public int CreateSyncKey(int fuid = -1)
		{
			// A positive fuid is used as given, even if it is already registered, which leaves
			// duplicates that the other key methods resolve to the first match. Zero or a negative
			// value generates a key: the counter is incremented, and on reaching 0x3fffffff it
			// goes back to 0, which is then the key returned.
			SyncResult pres = new SyncResult();
			if (fuid <= 0)
			{
				m_SyncUID++;
				if (m_SyncUID >= 0x3fffffff) { m_SyncUID = 0; }
				fuid = m_SyncUID;
			}
			pres.m_UID = fuid;
			m_SyncResult.Add(pres);
			return fuid;
		}
		/// <summary>
		/// イベントを起動するためのキーの削除
		/// </summary>
		public void DelSyncKey(int fuid)
		{
			// Removes only the first entry with this ID; an unknown ID changes nothing.
			for (int i = 0; i < m_SyncResult.Count; i++)
			{
				if (m_SyncResult[i].m_UID == fuid)
				{
					m_SyncResult.RemoveAt(i);
					break;
				}
			}
		}
		/// <summary>
		/// 起動キーを有効にする
		/// </summary>
		public bool SetActiveSyncKey(int fuid)
		{
			// Marks the first matching entry as ready; the result is true whether or not a match
			// exists.
			for (int i = 0; i < m_SyncResult.Count; i++)
			{
				if (m_SyncResult[i].m_UID == fuid)
				{
					m_SyncResult[i].m_Sync = true;
					break;
				}
			}
			return true;
		}
		public bool IsActiveSyncKey(int fuid)
		{
			// Returns the first match's ready flag. An ID with no entry, including one already
			// deleted, counts as ready.
			for (int i = 0; i < m_SyncResult.Count; i++)
			{
				if (m_SyncResult[i].m_UID == fuid)
				{
					return m_SyncResult[i].m_Sync;
				}
			}
			return true;
		}

		/// <summary>
		/// 指定ハンドルにアクションの実行
		/// </summary>
		public void SendHandleAction(ITownHandleAction pact, long ftarget = 0 )
		{
			// A target of -1 sends nothing. Any other value, including the default 0, is looked up
			// as a manage ID, and the action goes to that node's handle if the node exists.
			if (ftarget != -1)
			{
				TownBuildLinkPoint plink = m_ActPakage.m_BuildTrees.GetBuildMngIDTreeNode(ftarget , -1);
				if( plink != null )
				{
					plink.m_Pakage.GetHandle().RecvEvent(pact);
				}
			}
		}

		/// <summary>
		/// キャラアイコンの更新
		/// </summary>
		public void RefreshIcon(UserFieldCharaData.UpFieldCharaData[] charaMngTable)
		{
			// When a table is given, the changed character IDs are checked and sent, and the field
			// map reports each character's state to the manager. Bind positions are refreshed
			// either way, so the character manager must already exist.
			if (charaMngTable != null)
			{
				UserDataManager umng = GameSystem.Inst.UserDataMng;
				FieldMapManager.MemberComCheck pcheck = new FieldMapManager.MemberComCheck();
				umng.UserFieldChara.CheckManageCharaID(charaMngTable, pcheck.CallbackEvent);
				pcheck.SendComCheck();
				FieldMapManager.RefreshManageChara(m_CharaManager.CallbackCharaState);
			}
			m_CharaManager.RefreshBindPos();
		}

		/// <summary>
		/// ビルドの作成ＩＤからハンドル取得
		/// </summary>
		public bool IsBuildMngIDToBuildUp( long fmanageid )
		{
			// True only when a node exists for the ID and its package reports a handle set up for
			// that same ID.
			TownBuildLinkPoint pres = m_ActPakage.m_BuildTrees.GetBuildMngIDTreeNode(fmanageid, -1);
			if (pres != null && pres.m_Pakage.IsSetUpHandle(fmanageid))
			{
				return true;
			}
			return false;
		}
		public ITownObjectHandler	GetBuildMngIDToHandle(long fmanageid)
		{
			// Returns null for an unknown ID; otherwise whatever handle the node's package holds.
			TownBuildLinkPoint pres = m_ActPakage.m_BuildTrees.GetBuildMngIDTreeNode(fmanageid, -1);
			if (pres != null)
			{
				return pres.m_Pakage.GetHandle();
			}
			return null;
		}
		/// <summary>
		/// オブジェクトをビルドする
		/// </summary>
		public bool BuildToPoint(TownBuildUpBufParam pbuildup , bool finitup = false )
		{
			//指定ポイントにビルドする
			bool bresult = false;
			
			// Fixed models are looked up by manage ID and point, always get the Content category,
			// and have their node object activated here; the other path does not activate the
			// object.
			if (pbuildup.m_FixModel)
			{
				//固定オブジェ配置
				TownBuildLinkPoint plink = m_ActPakage.m_BuildTrees.GetBuildMngIDTreeNode(pbuildup.m_ManageID,
					pbuildup.m_BuildPointID);
				if (plink != null)
				{
					TownBuildPakage pack = plink.m_Pakage;
					//ハンドルの作成
					ITownObjectHandler phandle = ITownObjectHandler.CreateHandler(plink.m_Object,
						TownUtility.eResCategory.Content, this);
					pack.SetLinkHandle(phandle);
					// The handle's layer is the package layer plus 10, and finitup is passed
					// through to the handle setup.
					phandle.SetupHandle(pbuildup.m_ObjID, pbuildup.m_BuildPointID, pbuildup.m_ManageID, pack.m_Layer + 10, m_TimeCategory, finitup);
					phandle.Prepare();
					plink.m_Object.SetActive(true);
					phandle.SetCallback(pbuildup.m_EventCall);
					
					bresult = true;
				}
			}
			else {
				TownBuildLinkPoint plink = null;
				TownBuildPakage pack = null;

				//アクセスポイントをそのままビルドポイントとして使用 
				if (pbuildup.m_AccessLinkID)
				{
					// With m_AccessLinkID set, the point ID alone finds the node; otherwise both
					// the manage ID and the point are used.
					plink = m_ActPakage.m_BuildTrees.GetBuildPointTreeNode(pbuildup.m_BuildPointID);
				}
				else
				{
					plink = m_ActPakage.m_BuildTrees.GetBuildMngIDTreeNode(pbuildup.m_ManageID, pbuildup.m_BuildPointID);
				}

				if (plink != null)
				{
					// The node records which manage ID now occupies it.
					plink.m_AccessMngID = pbuildup.m_ManageID;
					pack = plink.m_Pakage;
					//オブジェクトのエンティティーをビルドポイントに明示する
					TownUtility.eResCategory fcategory = TownUtility.eResCategory.Buf;
					// Maps the object category to a handle category: Room to Room; Item, Money,
					// Num and Buf to Buf; Area to Area; Menu to MenuBuf; Contents to Content. Any
					// other value keeps the Buf default.
					switch (TownUtility.GetResourceCategory(pbuildup.m_ObjID))
					{
					case eTownObjectCategory.Room:
						fcategory = TownUtility.eResCategory.Room;
						break;
					case eTownObjectCategory.Item:
					case eTownObjectCategory.Money:
					case eTownObjectCategory.Num:
					case eTownObjectCategory.Buf:
						fcategory = TownUtility.eResCategory.Buf;
						break;
					case eTownObjectCategory.Area:
						fcategory = TownUtility.eResCategory.Area;
						break;
					case eTownObjectCategory.Menu:
						fcategory = TownUtility.eResCategory.MenuBuf;
						break;
					case eTownObjectCategory.Contents:
						fcategory = TownUtility.eResCategory.Content;
						break;
					}

					//ハンドルの作成
					ITownObjectHandler phandle = ITownObjectHandler.CreateHandler(plink.m_Object, fcategory, this);
					pack.SetLinkHandle(phandle);
					phandle.SetupHandle(pbuildup.m_ObjID, pbuildup.m_BuildPointID, pbuildup.m_ManageID, pack.m_Layer + 10, m_TimeCategory , finitup );
					phandle.Prepare();
					phandle.SetCallback(pbuildup.m_EventCall);

					// A successful build clears the current touch selection and its highlight.
					CancelSelectObject();

					bresult = true;
				}
			}
			// False only when no node matched, in either path.
			return bresult;
		}



		/// <summary>
		/// オブジェクトをビルドする
		/// </summary>
		public bool BuildToArea(TownBuildUpAreaParam pparam)
		{
			ITownObjectHandler phandle;
			
			//独立オブジェクトの格納場所
			TownBuildLinkPoint plink = m_ActPakage.m_BuildTrees.GetBuildPointTreeNode(pparam.m_BuildPointID);
			// Area builds run at once rather than through the queue. The node is found by build
			// point only, and its object is activated before the package is read from its
			// children.
			phandle = ITownObjectHandler.CreateHandler(plink.m_Object, TownUtility.eResCategory.Area, this);

			plink.m_Object.SetActive(true);
			TownBuildPakage pack = plink.m_Object.GetComponentInChildren<TownBuildPakage>();

			pack.SetLinkHandle(phandle);
			// The handle takes the package's own index as its point rather than the requested
			// build point ID. It is then parented under the node object with worldPositionStays
			// false.
			phandle.SetupHandle(pparam.m_ObjID, pack.m_Index, pparam.m_ManageID, pack.m_Layer + 10, m_TimeCategory , false );
			phandle.CacheTransform.SetParent(plink.m_Object.transform, false);
			phandle.Prepare();

			CancelSelectObject();
			return true;
		}

		/// <summary>
		/// Called by the field map for each build it reports; the build type of the point picks the
		/// path.
		/// </summary>
		void CallbackBuildUp(int fbuildpoint, int objID, long fmanageid)
		{
			//しているされているビルドポイントを調べる
			switch (TownUtility.GetPointToBuildType(fbuildpoint))
			{
			// Menu points queue a buffer build, hide the town popup and unlock the content-build
			// mission action.
			case TownUtility.POINT_MENU:
				{
					//建物をオブジェクトに作成する
					TownBuildUpBufParam objbuild = new TownBuildUpBufParam(fbuildpoint, fmanageid, objID, false, null );
					BuildRequest(objbuild);
					MissionManager.SetPopUpActive(eXlsPopupTiming.PopTown, false);
					MissionManager.UnlockAction(eXlsMissionSeg.Town, (object)eXlsMissionTownFuncType.ContentBuild);
				}
				break;
			case TownUtility.POINT_CONTENT:
				//町に入るためのポイントなのでなにもしなくて良い
				break;
			// Type 0 builds an area directly through BuildToArea instead of queueing it.
			case 0:
				{
					//建物をエリアタイプへ作成
					TownBuildUpAreaParam buildPoint = new TownBuildUpAreaParam(fbuildpoint, fmanageid, objID);
					BuildToArea(buildPoint);
				}
				break;
			case TownUtility.POINT_BUF:
				{
					//建物をオブジェクトに作成する
					TownBuildUpBufParam objbuild = new TownBuildUpBufParam(fbuildpoint, fmanageid, objID, false,null);
					BuildRequest(objbuild);
				}
				break;
			}
		}
		/// <summary>
		/// Point changes reported by the field map are always queued as area change commands.
		/// </summary>
		void CallbackChangePoint(int buildpoint, int objID, long fmanageid)
		{
			//エリア移動
			TownBuildChangeAreaParam buildPoint = new TownBuildChangeAreaParam(buildpoint, fmanageid, objID);
			BuildRequest(buildPoint);
		}

		/// <summary>
		/// 動作コマンドを発行する
		/// </summary>
		public void BuildRequest(ITownEventCommand prequest)
		{
			// BuildRequest and EventRequest push onto the same queue, which exists only after
			// Prepare_First; the commands run in index order at the end of Update.
			m_EventQue.PushComCommand(prequest);
		}
		/// <summary>
		/// イベント要求の発行
		/// </summary>
		public void EventRequest(ITownEventCommand prequest)
		{
			m_EventQue.PushComCommand(prequest);
		}


		/// <summary>
		/// Listeners receive the build, move-decision and UI-close commands raised by this builder.
		/// </summary>
		public event Action<IMainComCommand> OnEventSend = null;


		//タッチ位置にハンドルを検索以降動作
		ITownObjectHandler m_SelectingObj = null;
		/// <summary>
		/// m_SelectingObj is the handle under the current press; m_BackSelectingObj is the handle
		/// left highlighted by the last completed tap.
		/// </summary>
		ITownObjectHandler m_BackSelectingObj = null;

		/// <summary>
		/// Last mode passed to SetMainMode; starting at Num makes the first call always broadcast.
		/// </summary>
		TownMain.eMode m_BackMode = TownMain.eMode.Num;

		//選択の解除
		private void CancelSelectObject()
		{
			// Removes the highlight from the previous selection and resets touch tracking so the
			// next touch starts fresh.
			if (m_BackSelectingObj != null)
			{
				m_BackSelectingObj.RecvEvent(new TownHandleActionTouchSelect(false));
			}
			m_BackSelectingObj = null;
			m_SelectingObj = null;
			m_MouseFirstTouch = false;
		}


		public void SetUIMode(bool fset)
		{
			// Entering menu mode drops any highlighted or pressed handle but leaves
			// m_MouseFirstTouch as it was. Leaving always returns to Main, whatever mode was
			// active before.
			if (fset)
			{
				m_Mode = eMode.MenuMode;
				if (m_BackSelectingObj != null)
				{
					m_BackSelectingObj.RecvEvent(new TownHandleActionTouchSelect(false));
				}
				m_BackSelectingObj = null;
				m_SelectingObj = null;
			}
			else
			{
				m_Mode = eMode.Main;
			}
		}

		/// <summary>
		/// HUD系のメニューオープンの送出
		/// </summary>
		public void SetMenuActive(bool fmenuactive)
		{
			m_MenuActive = fmenuactive;
			// A lock of 2 keeps touches ignored for at least the next two UpdateMain calls, even
			// if the menu closes at once: 2 becomes 1 (blocked), then 0 (allowed).
			if (m_MenuActive == true)
			{
				m_MenuTouchLock = 2;
				m_MouseFirstTouch = false;
			}
		}

		/// <summary>
		/// モードの変更
		/// </summary>
		public void SetMainMode(TownMain.eMode fmode)
		{
			// Broadcasts only when the mode changes; the action's flag is true when the new mode
			// is Town. Nodes without a handle are skipped.
			if (fmode != m_BackMode)
			{
				m_BackMode = fmode;
				TownHandleActionMenuMode pmode = new TownHandleActionMenuMode(fmode == TownMain.eMode.Town);

				int i;
				int num = m_ActPakage.m_BuildTrees.GetTreeNodeNum();
				for (i = 0; i < num; i++)
				{
					TownBuildLinkPoint pres = m_ActPakage.m_BuildTrees.GetIndexToNode(i);
					if (pres != null)
					{
						ITownObjectHandler phdl = pres.m_Pakage.GetHandle();
						if (phdl != null)
						{
							phdl.RecvEvent(pmode);
						}
					}
				}
			}
		}


		/// <summary>
		/// 通常時のレイキャストチェック
		/// </summary>
		public void UpdateMain()
		{
			TownObjectConnect plink;
			// The lock counts down on every Main frame, even while a menu is open, and is clamped
			// at 0.
			m_MenuTouchLock--;
			//レイキャスト
			if (m_MenuTouchLock <= 0)
			{
				m_MenuTouchLock = 0;
			}
			// Touches are handled only when no menu is open and no lock remains; otherwise any
			// press in progress is dropped.
			if (!m_MenuActive && m_MenuTouchLock == 0)
			{
				{
					//マウスタッチ
					InputTouch.TOUCH_INFO pinfo = InputTouch.Inst.GetInfo(0);
					if (pinfo.m_bAvailable)
					{
						if (pinfo.m_TouchPhase == TouchPhase.Began ||
							pinfo.m_TouchPhase == TouchPhase.Stationary ||
							pinfo.m_TouchPhase == TouchPhase.Moved)
						{
							// On the first frame of a press, a ray is cast from the start position
							// unless that position is over UI. Hitting a linked town object begins
							// a touch on its handle; a collider without a link, or no hit, closes
							// the detail UI.
							if (m_MouseFirstTouch == false)
							{
								//UI系にレイはHITしているか
								bool rayhit = UIUtility.CheckPointOverUI(pinfo.m_StartPos);
								//スタートタッチ
								if (rayhit == false)
								{
									Ray ray = m_Camera.ScreenPointToRay(pinfo.m_StartPos);
									RaycastHit hit;
									if (Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, LayerMask.GetMask("TownObject")))
									{
										if (hit.collider != null)
										{
											plink = hit.transform.gameObject.GetComponent<TownObjectConnect>();
											//指定されたものがあるか調べる
											if (plink != null)
											{
												m_SelectingObj = plink.m_Link;
												m_SelectingObj.CalcTouchEvent(ITownObjectHandler.eTouchState.Begin, this);
											}
											else {
												CloseUIEventObject();
											}
										}
									}
									else {
										CloseUIEventObject();
									}
								}
								// Set even when the start was over UI, so later frames of the same
								// press take the tracking branch.
								m_MouseFirstTouch = true;

							}
							else {
								//現在タッチ
								Ray ray = m_Camera.ScreenPointToRay(pinfo.m_RawPos);
								RaycastHit hit;
								// Later frames cast from the raw position. Sliding onto a
								// different linked object drops the press and cancels the
								// highlighted handle.
								if (Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, LayerMask.GetMask("TownObject")))
								{
									if (hit.collider != null)
									{
										plink = hit.transform.gameObject.GetComponent<TownObjectConnect>();
										//指定物が変わっている
										if (plink != null && m_SelectingObj != plink.m_Link)
										{
											m_SelectingObj = null;

											if (m_BackSelectingObj != null)
											{
												m_BackSelectingObj.CalcTouchEvent(ITownObjectHandler.eTouchState.Cancel, this);
												m_BackSelectingObj.RecvEvent(new TownHandleActionTouchSelect(false));
												m_BackSelectingObj = null;
											}
										}
									}
								}//タッチ検出の外

								//ドラグしている状態
								if (m_GameCamera.IsDragging)
								{
									// A camera drag cancels the pressed handle and closes the
									// detail UI, so a drag never ends as a tap.
									if (m_SelectingObj != null)
									{
										m_SelectingObj.CalcTouchEvent(ITownObjectHandler.eTouchState.Cancel, this);
										CloseUIEventObject();
									}
									m_SelectingObj = null;
								}
							}
						}
						else if (pinfo.m_TouchPhase == TouchPhase.Ended)
						{
							//終了タッチ
							if (m_MouseFirstTouch)
							{
								//スクロールされていない
								ObjectSelectEventCmd(m_SelectingObj);
								//終了タッチ
								m_MouseFirstTouch = false;
							}
							// The press target is cleared on every release. If the start was
							// handled, the release first becomes a tap through
							// ObjectSelectEventCmd, and a null target there (after a drag or
							// slide-off) closes the selection.
							m_SelectingObj = null;
						}
					}
				}
			}
			else {
				m_SelectingObj = null;
			}
		}

		/// <summary>
		/// 選択インフォマーションの表示
		/// </summary>
		void ObjectSelectEventCmd(ITownObjectHandler phandle)
		{
			// Tapping a handle ends its touch, cancels and unhighlights any different earlier
			// selection, then highlights the tapped one; tapping the same handle again keeps it
			// highlighted. A null target cancels any highlight and sends a UI-close command.
			if (phandle != null)
			{
				phandle.CalcTouchEvent(ITownObjectHandler.eTouchState.End, this);
				if (m_BackSelectingObj != null && m_BackSelectingObj != phandle)
				{
					m_BackSelectingObj.CalcTouchEvent(ITownObjectHandler.eTouchState.Cancel, this);
					m_BackSelectingObj.RecvEvent(new TownHandleActionTouchSelect(false));
				}
				m_BackSelectingObj = phandle;
				m_BackSelectingObj.RecvEvent(new TownHandleActionTouchSelect(true));
			}
			else {
				//何もオブジェの外
				if (m_BackSelectingObj != null)
				{
					m_BackSelectingObj.CalcTouchEvent(ITownObjectHandler.eTouchState.Cancel, this);
					m_BackSelectingObj.RecvEvent(new TownHandleActionTouchSelect(false));
					m_BackSelectingObj = null;
				}
				//詳細表示用UIを閉じるイベントの送出
				TownComUI pUIevent = new TownComUI( false );
				pUIevent.m_SelectHandle = null;
				Action_Ext.Call<IMainComCommand>(OnEventSend, (IMainComCommand)pUIevent);
			}
		}

		//キャラUIを閉じる
		void CloseUIEventObject() {
			//詳細表示用UIを閉じるイベントの送出
			TownComUI pUIevent = new TownComUI(false);
			// Sends the detail-UI close command with no handle, then removes the highlight from
			// the previous selection without sending it a touch cancel.
			pUIevent.m_SelectHandle = null;
			Action_Ext.Call<IMainComCommand>(OnEventSend, (IMainComCommand)pUIevent);
			//キャラマーカー
			if (m_BackSelectingObj != null) {
				m_BackSelectingObj.RecvEvent(new TownHandleActionTouchSelect(false));
				m_BackSelectingObj = null;
			}
		}

		/// <summary>
		/// Values stored by SetBuildPointsEnable and read when a selection is decided: the object
		/// ID to build, the base build point and the base manage ID of a move.
		/// </summary>
		int	m_BuildBufID = 0;
		int m_MarkBuildPoint = 0;
		long	m_BuildManageID = 0;

		/// <summary>
		/// 選択されるオブジェクトをアクティブにする
		/// </summary>
		public void SetBuildPointsEnable(eSelectType fselect, int fbuildID, long fmanageid = 0, int fmaskbuildpoint = 0 )
		{
			// Each case enters its selection mode and sends the open or close select-UI action to
			// the qualifying nodes. Those nodes must have a handle, because it is used directly.
			int i;
			int num = m_ActPakage.m_BuildTrees.GetTreeNodeNum();
			switch (fselect)
			{
			case eSelectType.FreeArea:
				{
					TownBuildLinkPoint pres;
					ITownObjectHandler phdl;
					ITownHandleAction selectAct = ITownHandleAction.CreateAction(eTownEventAct.OpenSelectUI);
					// FreeArea opens only Area points whose handle is AreaFree.
					m_Mode = eMode.FreeAreaSelect;

					//オープンうエリアエリアポイントを復活
					for (i = 0; i < num; i++)
					{
						pres = m_ActPakage.m_BuildTrees.GetIndexToNode(i);
						if (pres != null )
						{
							if (pres.GetCategory() == eBuildPointCategory.Area)
							{
								phdl = pres.m_Pakage.GetHandle();
								if (phdl.HandleCategory == TownUtility.eResCategory.AreaFree)
								{
									//空エリア
									phdl.RecvEvent(selectAct);
								}
							}
						}
					}
					m_BuildBufID = fbuildID;
					m_MarkBuildPoint = fmaskbuildpoint;
				}
				break;
			case eSelectType.MaskArea:
				{
					TownBuildLinkPoint pres;
					ITownHandleAction selectAct = ITownHandleAction.CreateAction(eTownEventAct.OpenSelectUI);
					// MaskArea opens Area and Contents points that lie in a different area from
					// fmaskbuildpoint, compared through GetBuildAreaID, so points sharing the
					// base's area stay closed.
					m_Mode = eMode.AreaSelect;

					//オープンうエリアエリアポイントを復活
					for (i = 0; i < num; i++)
					{
						pres = m_ActPakage.m_BuildTrees.GetIndexToNode(i);
						if (pres != null )
						{
							if (pres.GetCategory() == eBuildPointCategory.Area || 
								pres.GetCategory() == eBuildPointCategory.Contents)
							{
								if( TownUtility.GetBuildAreaID(pres.GetAccessID()) != TownUtility.GetBuildAreaID(fmaskbuildpoint) )
								{
									TownBuildLinkPoint pres2 = m_ActPakage.m_BuildTrees.GetIndexToNode(i);
									ITownObjectHandler phdl = pres2.m_Pakage.GetHandle();
									phdl.RecvEvent(selectAct);
								}
							}
						}
					}
					m_BuildManageID = fmanageid;
					m_BuildBufID = fbuildID;
					m_MarkBuildPoint = fmaskbuildpoint;
				}
				break;
			case eSelectType.FreeBufPoint:
				{
					TownBuildLinkPoint pres;
					ITownHandleAction selectAct = ITownHandleAction.CreateAction(eTownEventAct.OpenSelectUI);
					// FreeBufPoint opens Buf points with a BufFree handle and stores no
					// parameters, since DecideBuildBufPoint needs none of them.
					m_Mode = eMode.FreeBufSelect;

					//オープンうエリアエリアポイントを復活
					for (i = 0; i < num; i++)
					{
						pres = m_ActPakage.m_BuildTrees.GetIndexToNode(i);
						if (pres != null )
						{
							if (pres.GetCategory() == eBuildPointCategory.Buf)
							{
								ITownObjectHandler phdl = pres.m_Pakage.GetHandle();
								if (phdl.HandleCategory == TownUtility.eResCategory.BufFree)
								{
									phdl.RecvEvent(selectAct);
								}
							}
						}
					}
				}
				break;
			case eSelectType.MaskBufPoint:
				{
					TownBuildLinkPoint pres;
					ITownHandleAction selectAct = ITownHandleAction.CreateAction(eTownEventAct.OpenSelectUI);
					// MaskBufPoint opens every Buf point, whether occupied or free.
					m_Mode = eMode.BufSelect;

					//オープンうエリアエリアポイントを復活
					for (i = 0; i < num; i++)
					{
						pres = m_ActPakage.m_BuildTrees.GetIndexToNode(i);
						if (pres != null )
						{
							if (pres.GetCategory() == eBuildPointCategory.Buf)
							{
								ITownObjectHandler phdl = pres.m_Pakage.GetHandle();
								phdl.RecvEvent(selectAct);
							}
						}
					}
					m_BuildBufID = fbuildID;
					m_BuildManageID = fmanageid;
					m_MarkBuildPoint = fmaskbuildpoint;
				}
				break;
			case eSelectType.Close:
				{
					TownBuildLinkPoint pres;
					ITownHandleAction selectAct = ITownHandleAction.CreateAction(eTownEventAct.CloseSelectUI);
					// Close returns to Main and closes Area, Contents and Buf points.
					m_Mode = eMode.Main;

					//オープンうエリアエリアポイントを復活
					for (i = 0; i < num; i++)
					{
						pres = m_ActPakage.m_BuildTrees.GetIndexToNode(i);
						if (pres != null)
						{
							if (pres.GetCategory() == eBuildPointCategory.Area ||
								pres.GetCategory() == eBuildPointCategory.Contents ||
								pres.GetCategory() == eBuildPointCategory.Buf)
							{
								ITownObjectHandler phdl = pres.m_Pakage.GetHandle();
								phdl.RecvEvent(selectAct);
							}
						}
					}
				}
				break;
			}
		}

		//選択ポイントをクリアする
		public void ClearSelectUI()
		{
			// Returns to Main and closes only Buf and Area points, building a separate close
			// action for each handle; the Close case also covers Contents.
			m_Mode = eMode.Main;
			int i;
			int num = m_ActPakage.m_BuildTrees.GetTreeNodeNum();

			//オープンうエリアエリアポイントを復活
			for (i = 0; i < num; i++)
			{
				TownBuildLinkPoint pres = m_ActPakage.m_BuildTrees.GetIndexToNode(i);
				if (pres != null)
				{
					if ( pres.GetCategory() == eBuildPointCategory.Buf || pres.GetCategory() == eBuildPointCategory.Area )
					{
						ITownObjectHandler phdl = pres.m_Pakage.GetHandle();
						phdl.RecvEvent(ITownHandleAction.CreateHandleAction(phdl, eTownEventAct.CloseSelectUI));
					}
				}
			}
		}

		#region エリアタッチ対応
		/// <summary>
		/// エリア選択チェック
		/// </summary>
		private void UpdateAreaSelect()
		{
			// Works in two phases. With nothing pressed, a Began touch that starts off UI and hits
			// an allowed handle is recorded; once a handle is recorded, a camera drag abandons it
			// and the release decides it. The raycast is redone every frame but used only while
			// nothing is pressed, so the decision uses the recorded handle even if the finger ends
			// elsewhere.
			InputTouch.TOUCH_INFO info = InputTouch.Inst.GetInfo(0);
			if (info.m_bAvailable)
			{
				bool isEnd = false;
				Ray ray = m_Camera.ScreenPointToRay(info.m_CurrentPos);

				RaycastHit hit;
				bool isHit = Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, LayerMask.GetMask("TownObject"));

				if (m_DownBuildPoint == null) {
					m_IsPointOverUI = UIUtility.CheckPointOverUI(info.m_StartPos);

					if (info.m_TouchPhase == TouchPhase.Began && m_IsPointOverUI == false && isHit)
					{
						TownObjectConnect plink = hit.transform.gameObject.GetComponent<TownObjectConnect>();
						
						if (plink != null)
						{
							//エリア移動
							if (m_Mode == eMode.FreeAreaSelect)
							{
								// Free-area mode accepts only AreaFree handles; move mode also
								// accepts occupied Area and Content handles.
								if (plink.m_Link.HandleCategory == TownUtility.eResCategory.AreaFree) {
									m_DownBuildPoint = plink.m_Link;
								}
							}
							else {
								if (plink.m_Link.HandleCategory == TownUtility.eResCategory.AreaFree ||
									plink.m_Link.HandleCategory == TownUtility.eResCategory.Area ||
									plink.m_Link.HandleCategory == TownUtility.eResCategory.Content) {
									m_DownBuildPoint = plink.m_Link;
								}
							}
						}
					}
				}
				else {
					if (m_GameCamera.IsDragging) {
						isEnd = true;
					}
					else if (info.m_TouchPhase == TouchPhase.Stationary ||
						    info.m_TouchPhase == TouchPhase.Moved)
					{
						
					}
					else if (info.m_TouchPhase == TouchPhase.Ended)
					{
						if (m_Mode == eMode.FreeAreaSelect)
						{
							DecideBuildAreaPoint(m_DownBuildPoint);
						}
						else {
							DecideSwapAreaPoint(m_DownBuildPoint);
						}
						isEnd = true;
					}
				}
				if (isEnd) {
					m_DownBuildPoint = null;
				}
			}
		}

		private void DecideBuildAreaPoint(ITownObjectHandler buildPoint )
		{
			TownComBuild pbuild = null;


			// The cast expects a TownObjHandleFree, and in FreeAreaSelect only AreaFree handles
			// are recorded. The command carries the handle's access point and the object ID stored
			// by SetBuildPointsEnable.
			TownObjHandleFree handle = (TownObjHandleFree)buildPoint;
			// エリアタッチ時動作
			pbuild = new TownComBuild(eTownCommand.BuildArea);
			//指定ポイントのビルド通知
			pbuild.m_BuildPoint = handle.GetBuildAccessID();
			pbuild.m_ObjID = m_BuildBufID;
			

			Action_Ext.Call<IMainComCommand>(OnEventSend, (IMainComCommand)pbuild);
		}

		/// <summary>
		/// エリア移動
		/// </summary>
		private void DecideSwapAreaPoint(ITownObjectHandler buildPoint)
		{
			//エリア移動
			TownComMoveDecision decision = new TownComMoveDecision();
			// Pairs the stored base point and manage ID with the chosen point and its current
			// manage ID, sends the decision, then closes every other marker.
			decision.m_BaseBuildPoint = m_MarkBuildPoint;
			decision.m_BaseMngID = m_BuildManageID;

			decision.m_TargetBuildPoint = buildPoint.GetBuildAccessID();
			decision.m_ChangeMngID = buildPoint.GetManageID();
			Action_Ext.Call<IMainComCommand>(OnEventSend, (IMainComCommand)decision);

			CloseSelectAreaMarker(decision.m_BaseBuildPoint, decision.m_TargetBuildPoint);
		}

		//過去に呼ばれた際のマーカーを閉じて、選択してないマーカーのみブロックする
		private void CloseSelectAreaMarker(int fselect , int ftarget )
		{
			// Sends the close action to Area and Buf handles, except those whose access ID equals
			// the base or target point, so those two stay open.
			TownBuildLinkPoint pres;
			ITownHandleAction selectAct = ITownHandleAction.CreateAction(eTownEventAct.CloseSelectUI);

			int num = m_ActPakage.m_BuildTrees.GetTreeNodeNum();
			for (int i = 0; i < num; i++)
			{
				pres = m_ActPakage.m_BuildTrees.GetIndexToNode(i);
				if (pres != null)
				{
					if (pres.GetCategory() == eBuildPointCategory.Area || pres.GetCategory() == eBuildPointCategory.Buf)
					{
						ITownObjectHandler phdl = pres.m_Pakage.GetHandle();

						if (phdl.GetBuildAccessID() != fselect && phdl.GetBuildAccessID() != ftarget )
						{
							phdl = pres.m_Pakage.GetHandle();
							phdl.RecvEvent(selectAct);
						}
					}
				}
			}
		}
		#endregion

		#region バッファタッチ対応

		/// <summary>
		/// バファのタッチ
		/// </summary>
		private void UpdateBufSelect()
		{
			// Uses the same two-phase press as UpdateAreaSelect, sharing m_DownBuildPoint with it,
			// but for buffer points: free mode accepts only BufFree, and swap mode accepts BufFree
			// or Buf.
			InputTouch.TOUCH_INFO info = InputTouch.Inst.GetInfo(0);
			if (info.m_bAvailable)
			{
				bool isEnd = false;
				Ray ray = m_Camera.ScreenPointToRay(info.m_CurrentPos);

				RaycastHit hit;
				bool isHit = Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, LayerMask.GetMask("TownObject"));

				if (m_DownBuildPoint == null) {
					m_IsPointOverUI = UIUtility.CheckPointOverUI(info.m_StartPos);

					if (info.m_TouchPhase == TouchPhase.Began && m_IsPointOverUI == false && isHit)
					{
						TownObjectConnect plink = hit.transform.gameObject.GetComponent<TownObjectConnect>();
						if (plink != null)
						{
							//エリア移動
							if (m_Mode == eMode.FreeBufSelect)
							{
								if (plink.m_Link.HandleCategory == TownUtility.eResCategory.BufFree) {
									m_DownBuildPoint = plink.m_Link;
								}
							}
							else {
								if (plink.m_Link.HandleCategory == TownUtility.eResCategory.BufFree ||
									plink.m_Link.HandleCategory == TownUtility.eResCategory.Buf) {
									m_DownBuildPoint = plink.m_Link;
								}
							}
						}
					}
				}
				else {
					if (m_GameCamera.IsDragging) {
						isEnd = true;
					}
					else if (info.m_TouchPhase == TouchPhase.Stationary ||
						info.m_TouchPhase == TouchPhase.Moved)
					{

					}
					else if (info.m_TouchPhase == TouchPhase.Ended)
					{
						if (m_Mode == eMode.FreeBufSelect)
						{
							DecideBuildBufPoint(m_DownBuildPoint);
						}
						else
						{
							DecideSwapBufPoint(m_DownBuildPoint);
						}
						isEnd = true;
					}
				}
				if (isEnd) {
					m_DownBuildPoint = null;
				}
			}
		}

		/// <summary>
		/// Handle recorded at the start of a press in either selection mode; null means no press is
		/// pending.
		/// </summary>
		private ITownObjectHandler m_DownBuildPoint = null;

		private bool m_IsPointOverUI = false;

		private void DecideBuildBufPoint(ITownObjectHandler buildPoint)
		{
			TownComBuild pbuild = null;
			// The cast expects a TownObjHandleBufFree, matching the BufFree-only check in free
			// mode. Only the access point is sent, with no object ID.
			TownObjHandleBufFree handle = (TownObjHandleBufFree)buildPoint;


			// 空いているバッファポイントタッチ
			pbuild = new TownComBuild(eTownCommand.BuildBuf);
			pbuild.m_BuildPoint = handle.GetBuildAccessID();

			Action_Ext.Call<IMainComCommand>(OnEventSend, (IMainComCommand)pbuild);
		}

		private void DecideSwapBufPoint(ITownObjectHandler buildPoint)
		{
			//エリア移動
			TownComMoveDecision decision = new TownComMoveDecision();
			// Builds the same move-decision command as DecideSwapAreaPoint, here for buffer
			// points.
			decision.m_BaseBuildPoint = m_MarkBuildPoint;
			decision.m_BaseMngID = m_BuildManageID;
			decision.m_TargetBuildPoint = buildPoint.GetBuildAccessID();
			decision.m_ChangeMngID = buildPoint.GetManageID();
			Action_Ext.Call<IMainComCommand>(OnEventSend, (IMainComCommand)decision);

			CloseSelectAreaMarker(decision.m_BaseBuildPoint, decision.m_TargetBuildPoint);
		}
		#endregion


		/// <summary>
		/// イベントコマンドのフラッシュ
		/// </summary>
		void FlushEventRequest()
		{
			// Does nothing before Prepare_First creates the queue. The count is read once, so only
			// the commands queued before the loop run in this pass; each is given this builder to
			// act on, and then the queue is flushed.
			if(m_EventQue != null )
			{
				int num = m_EventQue.GetComCommandNum();
				
				for (int i = 0; i < num; i++)
				{
					ITownEventCommand pres = m_EventQue.GetComCommand(i);
					pres.CalcRequest(this);
				}
				
				m_EventQue.Flush();
			}
		}


		/// <summary>
		/// ハンドルにコマンドを送る
		/// </summary>
		public bool StackEventQue(IMainComCommand pevent )
		{
			// Forwards the command straight to OnEventSend rather than the build queue, and always
			// returns true.
			Action_Ext.Call<IMainComCommand>(OnEventSend, (IMainComCommand)pevent);
			return true;
		}

		public void ResetBuildPoint()
		{
			// Finds the field handle among the children and reopens its areas; nothing happens if
			// there is none.
			TownObjHandleField ptown = gameObject.GetComponentInChildren<TownObjHandleField>();
			if(ptown)
			{
				ptown.OpenArea();
			}
		}

		/// <summary>
		/// キーを作ってキャラのアクションを管理する　最初に登録できたものが起動できる
		/// </summary>
		public bool IsEventActiveKey(int fkeyid)
		{
			// Consumes the first matching key, so a key registered once gives one true result and
			// a key registered twice gives two.
			for (int i = 0; i < m_ActionKey.Count; i++)
			{
				if (m_ActionKey[i] == fkeyid)
				{
					//現在準備できているのが渡されたキーだったら
					m_ActionKey.RemoveAt(i);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Appends the key, duplicates included.
		/// </summary>
		public void SetEventActeiveKey(int fkeyid, bool factive)
		{
			//指定キーが有効になる
			m_ActionKey.Add(fkeyid);
		}

		void CheckTimeBuilding()
		{
			// Acts only when the hour differs from the last check, and recomputes the category
			// with the same 18-to-5 rule. The cross-fade and BGM check run only when the category
			// flips: 17 to 18 switches 0 to 1, while 18 to 19 just stores the new hour.
			int tw = ScheduleTimeUtil.GetManageUnixTime().Hour;
			if (m_TimeCheckHour != tw)
			{
				//時刻が変わった
				byte ffiled = 0;

				if (tw >= 18 || tw < 6)
				{
					ffiled = 1;
				}
				if (ffiled != m_TimeCategory)
				{
					//モデルの切替
					TownBuildCrossFade.CreateFade(this);
					//フィールド変更
					m_TimeCategory = ffiled;
					eSoundBgmListDB id = TownUtility.GetTownBgmID();
					// The town BGM is started only if it is not already playing.
					if (SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.IsPlayingBGM(id) == false)
					{
						SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlayBGM(id);
					}
				}
				m_TimeCheckHour = tw;
			}
		}

		#region Preload
		TownResourceDownload m_Preload;

		/// <summary>
		/// Collects model paths into a new PreLoader object: the field model for the current time
		/// category, plus each handle's model when it has one. It reads the build tree, so
		/// preparation must have built it.
		/// </summary>
		public void PreLoadResource()
		{
			Application.targetFrameRate = 60;

			//ビルドフィールド
			GameObject tmp = new GameObject("PreLoader");
			m_Preload = tmp.AddComponent<TownResourceDownload>();

			m_Preload.AddResource(TownUtility.GetModelResourcePath(TownUtility.eResCategory.Field, 0, m_TimeCategory));

			int i;
			int num = m_ActPakage.m_BuildTrees.GetTreeNodeNum();
			for (i = 0; i < num; i++)
			{
				TownBuildLinkPoint pres = m_ActPakage.m_BuildTrees.GetIndexToNode(i);
				if (pres != null && pres.m_Pakage != null)
				{
					ITownObjectHandler phdl = pres.m_Pakage.GetHandle();
					if (phdl != null)
					{
						if (TownUtility.IsModelResourcePath(phdl.HandleCategory, phdl.GetResourceKey()))
						{
							m_Preload.AddResource(TownUtility.GetModelResourcePath(phdl.HandleCategory, phdl.GetResourceKey(), m_TimeCategory));
						}
					}
				}
			}
			// The timing counters restart so the rebuild that follows logs from zero.
			m_DebugTimes = 0;
			m_Count = 0;
		}

		public bool IsEndPreLoadResource()
		{
			// Requires PreLoadResource to have created the loader.
			return m_Preload.IsDownloadEnd();
		}
		public void RebuildObject()
		{
			// The loader object is destroyed before the switch to RebuildMode, whose next Update
			// frees the models and rebuilds from Prepare_FieldObject.
			if (m_Preload != null)
			{
				ObjectResourceManager.ObjectDestroy(m_Preload.gameObject, true);
				m_Preload = null;
			}
			m_Mode = eMode.RebuildMode;
		}

		public bool IsSetUpRebuild()
		{
			// Becomes true again once the rebuild has gone through the preparation stages back to
			// Main.
			return m_Mode == eMode.Main;
		}

		#endregion
	}
}
