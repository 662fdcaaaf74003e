/*
 * Runs a town area building: it builds a child handler for each "buf" and "content" point found
 * under its own model, and tears those handlers down again. SetupHandle marks the matching
 * build-tree node as under construction and registers CallbackAreaBuild with FieldMapManager.
 * Update then waits in Init until m_IsPreparing is set and PrepareMain succeeds. PrepareMain scans
 * the model's transform hierarchy with MakeBuildPoint. It then either plays a timed build sequence
 * (CallAreaCreate steps 0 to 3) or calls BuildUpAreaHandle at once. BuildUpAreaHandle records each
 * created node's access ID in m_SubTreeTable, so DestroyRequest can remove exactly those nodes
 * before the EndStart, End, Destroy steps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	//------------------------------------------------------
	// おかぬし家ハンドルオブジェクト
	//------------------------------------------------------
	public class TownObjHandleArea : ITownObjectHandler
	{
		/// <summary>
		/// Only Init, EndStart and End do work in Update. EndStart waits one frame before End, and
		/// End destroys the object. Main and Sleep are idle states.
		/// </summary>
		public enum eState
		{
			Init,
			Main,
			Sleep,
			
			EndStart,
			End,
		}

		bool m_isUnderConstruction = false;
		/// <summary>
		/// Setting this flag also sets or clears the input block on this game object. Step 3 of
		/// CallAreaCreate clears it through this setter.
		/// </summary>
		public override bool isUnderConstruction
		{
			get { return m_isUnderConstruction; }
			set
			{
				m_isUnderConstruction = value;
				SingletonMonoBehaviour<GameSystem>.Inst.InputBlock.SetBlockObj( gameObject, value );
			}
		}

		/// <summary>
		/// PrepareMain does its setup only while this is 0 and then increments it, so the setup
		/// runs once per object.
		/// </summary>
		public int m_BuildStep;
		/// <summary>
		/// BuildUpAreaHandle overwrites this for every content point, so the last content point's
		/// group wins. CallAreaCreate step 2 passes it to SetEventActeiveKey.
		/// </summary>
		public int m_ContentAccessKey;
		/// <summary>
		/// Holds the last content point's transform. OpenSelectUI builds its TownPartsModelMaker on
		/// this node.
		/// </summary>
		public Transform m_MarkerNode;

		/// <summary>
		/// Filled by PrepareMain and read only by BuildUpAreaHandle.
		/// </summary>
		CAreaPointSetUp m_BuildUpList;

		/// <summary>
		/// Number of filled entries in m_SubTreeTable. DestroyRequest deletes exactly this many
		/// tree nodes.
		/// </summary>
		int m_SubTreeNum = 0;
		struct TSubTreeState{
			public int m_BuildPoint; // ツリーの建物位置
		}
		/// <summary>
		/// Sized in BuildUpAreaHandle to the buf count plus the content count, so both of its loops
		/// fit.
		/// </summary>
		TSubTreeState[] m_SubTreeTable = null;

		public eState m_State;

		/// <summary>
		/// The node is looked up by manage ID and build point and flagged as building before the
		/// base setup runs. DestroyRequest clears this flag and the callback registration.
		/// </summary>
		public override void SetupHandle( int objID, int buildPointIndex, long fmanageid, int sortingOrder, byte ftimekey, bool finitbuild )
		{
			TownBuildLinkPoint tmpbp = m_Builder.GetBuildTree().GetBuildMngIDTreeNode(fmanageid, buildPointIndex);
			tmpbp.SetBuilding(true);
			base.SetupHandle( objID, buildPointIndex, fmanageid, sortingOrder, ftimekey, finitbuild );
			FieldMapManager.EntryBuildState( fmanageid, CallbackAreaBuild );
		}

		/// <summary>
		/// おかぬし家建築最終段階か
		/// </summary>
		/// <returns></returns>
		public bool IsCompleteAreaEvt()
		{
			// Always false, so CalcTouchEvent always takes its UI branch.
			return false;
		}
		
		/// <summary>
		/// フレンド建築の登録
		/// </summary>
		private void CreateBuildTree(TownBuildPakage ppakage, GameObject proot, int fbuildpoint, long fbuildmngid, bool ftype)
		{
			// A true ftype makes a Contents-category node, and false makes a Buf node. Either way
			// the node carries the object, package, access ID and manage ID and is added to the
			// builder's tree.
			TownBuildTree tmptree = m_Builder.GetBuildTree();
			TownBuildLinkPoint tmpbp;
			if( ftype ) {
				tmpbp = new TownBuildLinkPoint(eBuildPointCategory.Contents);
			} else {
				tmpbp = new TownBuildLinkPoint(eBuildPointCategory.Buf);
			}
			tmpbp.m_Object = proot;
			tmpbp.m_Pakage = ppakage;
			tmpbp.m_AccessID = fbuildpoint;
			tmpbp.m_AccessMngID = fbuildmngid;
			tmptree.AddBuildPoint(tmpbp);
		}

		protected override bool PrepareMain()
		{
			// Returns true only on the one call that performs the setup. Every later call, or a
			// call where base.PrepareMain fails, returns false.
			bool res = false;
			if( m_BuildStep == 0 &&
				base.PrepareMain() ){
				TownBuildPakage self= gameObject.GetComponent<TownBuildPakage>();

				// ツリー情報の作成&スフィアのアタッチ
				m_BuildUpList = new CAreaPointSetUp();
				// The depth budget of 6 drops by one per level and stops below zero, so the root
				// and six levels of children are scanned.
				MakeBuildPoint(m_Transform, m_BuildUpList, self.m_Index, m_LayerID, 6);

				// フレンドの初期化
				if(!m_InitUp)
				{	// 建築セットアップ
					TownPartsFrameEvent tmpframe;
					// tmpper is the camera's size percentage, and it shifts every later step. For
					// example, tmpper 0.5 gives (int)(0.5*10) = 5, so the steps fall at 0, 5, 53
					// and 65. With tmpper 1.0 they fall at 0, 0, 48 and 60.
					float tmpper = m_Builder.m_GameCamera.GetSizePer();
					tmpframe = new TownPartsFrameEvent();
					tmpframe.Stack( 0, CallAreaCreate, 0 );	// カメラ移動していく
					tmpframe.Stack( (int)((1.0f - tmpper) * 10) , CallAreaCreate, 1 );	// 半分空いた段階でエフェクト
					tmpframe.Stack( 48 + (int)((1.0f - tmpper) * 10), CallAreaCreate, 2 );	// スフィアON
					tmpframe.Stack( 60 + (int)((1.0f - tmpper) * 10), CallAreaCreate, 3 );	// 完了
					tmpframe.Play();
					m_Action.EntryAction( tmpframe, 0 );
					// The handle stays unavailable until CallAreaCreate step 2 sets m_IsAvailable
					// back to true.
					m_IsAvailable = false;
				}
				else
				{
					// If m_InitUp is already set, the child handlers are built at once with no
					// camera move or effect.
					BuildUpAreaHandle();
				}

				m_BuildStep++;
				m_Transform.localScale = Vector3.one;
				res = true;
			}

			return res;
		}

		/// <summary>
		/// フレンド施設の建築全般のセットアップ
		/// </summary>
		void BuildUpAreaHandle()
		{
			// コンテントリストの作成
			TownHitNodeState tmphit_state = gameObject.GetComponent<TownHitNodeState> ();
			// Each buf and content point found by MakeBuildPoint gets its own TownObjHandleBufFree
			// handler and its own tree node.
			m_SubTreeTable = new TSubTreeState[m_BuildUpList.GetBufNum()+m_BuildUpList.GetContentNum()];
			m_SubTreeNum = 0;
			int fidx;
			int tmpmax = m_BuildUpList.GetBufNum();
			for(fidx=0;fidx<tmpmax;fidx++){
				CAreaBuildUpKey tmpbbk = m_BuildUpList.GetBufPoint(fidx);
				TownBuildPakage tmpbp = tmpbbk.m_Pakage;
				
				// The handler is created on the point's own object. It is linked to the hit node
				// that TownHitNodeState returns for the same access key. The buf ID comes from
				// MakeBuildPointID(group, index).
				TownObjHandleBufFree tmpbuf = (TownObjHandleBufFree)ITownObjectHandler.CreateHandler(tmpbbk.m_Object, TownUtility.eResCategory.BufFree, m_Builder);
				tmpbuf.SetupLink(TownUtility.MakeBuildPointID(tmpbp.m_Group, tmpbp.m_Index), tmphit_state.GetHitNode(tmpbbk.m_AccessKey).gameObject );
				tmpbp.SetLinkHandle(tmpbuf);

				CreateBuildTree(tmpbp, tmpbbk.m_Object, tmpbuf.GetBuildAccessID(), tmpbuf.GetManageID(), false);
				// The ID is recorded right after the node is added, so DestroyRequest can delete
				// the node by this ID.
				m_SubTreeTable[m_SubTreeNum].m_BuildPoint = tmpbuf.GetBuildAccessID();
				m_SubTreeNum++;
			}

			tmpmax = m_BuildUpList.GetContentNum();
			for(fidx=0;fidx<tmpmax;fidx++){
				CAreaBuildUpKey tmpbbk = m_BuildUpList.GetContentPoint(fidx);
				TownBuildPakage tmpbp = tmpbbk.m_Pakage;

				// マーカーのノードを捕獲
				m_MarkerNode = tmpbbk.m_Object.transform;
				// フレンド施設ならコンテントIDがセットされる
				m_ContentAccessKey = TownUtility.MakeBuildContentID(tmpbp.m_Group);

				TownObjHandleBufFree tmpbuf = (TownObjHandleBufFree)ITownObjectHandler.CreateHandler(tmpbbk.m_Object, TownUtility.eResCategory.BufFree, m_Builder);
				tmpbuf.SetupLink(TownUtility.MakeBuildContentID(tmpbp.m_Group), tmphit_state.GetHitNode(tmpbbk.m_AccessKey).gameObject );
				tmpbp.SetLinkHandle(tmpbuf);

				CreateBuildTree(tmpbp, tmpbbk.m_Object, tmpbuf.GetBuildAccessID(), tmpbuf.GetManageID(), true);
				m_SubTreeTable[m_SubTreeNum].m_BuildPoint = tmpbuf.GetBuildAccessID();
				m_SubTreeNum++;
			}
		}

		/// <summary>
		/// m_Action.PakageUpdate runs every frame, whatever the state.
		/// </summary>
		void Update()
		{
			switch(m_State){
			case eState.Init:
				if( m_IsPreparing && PrepareMain() ){
					m_State = eState.Main;
				}
				break;
			case eState.Main:
				break;
			case eState.Sleep:
				break;
			case eState.EndStart:
				m_State = eState.End;
				break;
			case eState.End:
				// This calls the base Destroy directly, so this class's Destroy override, which
				// clears the callback and the input block, is skipped on this path.
				base.Destroy();
				break;
			}
			m_Action.PakageUpdate();
		}

		/// <summary>
		/// ツリーの作成
		/// </summary>
		/// <param name="ptrs"></param>
		/// <param name="plist"></param>
		/// <param name="fcnt"></param>
		public static void MakeBuildPoint(Transform ptrs, CAreaPointSetUp plist, int fparentkey, int flayerid, int fcnt)
		{
			// A negative fcnt ends the recursion, so no transform below that depth is looked at.
			if( fcnt >= 0){
			int fidx;
			int tmpmax;
			int atta_key = TownBuildPointUtil.SearchBuildPointDB(ptrs.name);
				// DBデータを検索し情報取得
				if( atta_key >= 0 ){
					TownBuildPointDB_Param tmpp_param;
					TownBuildPointUtil.GetBuildPointDB(out tmpp_param, atta_key);
					switch(tmpp_param.m_AttachType){
					case 3:	// buf
						{
							TownBuildPakage tmpb = ptrs.gameObject.AddComponent<TownBuildPakage>();
							tmpb.m_Index = tmpp_param.m_AccessKey;
							tmpb.m_Group = fparentkey;
							tmpb.m_Layer = flayerid + tmpp_param.m_Layer;
							CAreaBuildUpKey tmpbk = new CAreaBuildUpKey(ptrs.gameObject, tmpb, tmpp_param.m_AccessKey);
							plist.AddBufPoint(tmpbk);
							// リンクキーセットアップ
							TownBuildPointUtil.RepointBuildKey(ref tmpp_param, ptrs);
						}
						break;
					case 4:	// contents
						{
							TownBuildPakage tmpb = ptrs.gameObject.AddComponent<TownBuildPakage>();
							tmpb.m_Index = tmpp_param.m_AccessKey;
							tmpb.m_Group = fparentkey;
							tmpb.m_Layer = flayerid + tmpp_param.m_Layer;
							CAreaBuildUpKey tmpbk = new CAreaBuildUpKey(ptrs.gameObject, tmpb, tmpp_param.m_AccessKey);
							plist.AddContentPoint(tmpbk);
							// リンクキーセットアップ
							TownBuildPointUtil.RepointBuildKey(ref tmpp_param, ptrs);
						}
						break;
					case 7:	// loc
						break;
					}
				}

				tmpmax = ptrs.childCount;
				for(fidx=0;fidx<tmpmax;fidx++){
					MakeBuildPoint( ptrs.GetChild(fidx), plist, fparentkey, flayerid, fcnt-1 );
				}
			}
		}

		/// <summary>
		/// オブジェクトの削除
		/// </summary>
		public override void DestroyRequest()
		{
			// The callback is cleared first. Then the tree node is looked up with -1 as its point
			// index, its building flag is cleared and its manage ID is reset to -1.
			FieldMapManager.EntryBuildState( m_ManageID, null);
			// ツリーの建設中フラグを解除
			TownBuildLinkPoint tmpbp = m_Builder.GetBuildTree().GetBuildMngIDTreeNode(m_ManageID, -1 );
			if( tmpbp != null ){
				tmpbp.SetBuilding(false);
				tmpbp.ChangeManageID(-1);
			}

			// ツリーの削除
			if( m_SubTreeNum > 0 ){
				// Every sub-tree node built by BuildUpAreaHandle is removed, using the access IDs
				// recorded in m_SubTreeTable.
				for(int fidx=0;fidx<m_SubTreeNum;fidx++){
					m_Builder.GetBuildTree().DeletePoint(m_SubTreeTable[fidx].m_BuildPoint);
				}
			}
			// Update moves EndStart to End on the next frame and destroys the object on the frame
			// after that.
			m_State = eState.EndStart;
		}

		/// <summary>
		/// オブジェクトの削除
		/// </summary>
		public override void Destroy()
		{
			FieldMapManager.EntryBuildState( m_ManageID, null);
			// This path clears the input block directly, so m_isUnderConstruction keeps its last
			// value.
			m_State = eState.End;
			SingletonMonoBehaviour<GameSystem>.Inst.InputBlock.SetBlockObj( gameObject, false );
			base.Destroy();
		}
		/// <summary>
		/// おかぬし家へのイベント
		/// </summary>
		/// <param name="pact"></param>
		public override bool RecvEvent(ITownHandleAction pact)
		{
			// Every event leaves res false, so this method always returns false.
			bool res = false;
			switch(pact.m_Type){
			case eTownEventAct.ReFlesh:	// リフレッシュ(再構築)
				break;
			case eTownEventAct.ChangeObject:	// オブジェクトの変更
				{					
					TownHandleActionChangeObj tmport = (TownHandleActionChangeObj)pact;
					// ChangeObject and ChangeModel do the same work. Each takes the new manage and
					// object IDs, registers the callback again under the new manage ID, and points
					// the tree node at this build point to that ID.
					m_ManageID = tmport.m_ManageID;
					m_ObjID = tmport.m_ObjectID;
					FieldMapManager.EntryBuildState( m_ManageID, CallbackAreaBuild );
					TownBuildLinkPoint tmpbp = m_Builder.GetBuildTree().GetBuildPointTreeNode(m_BuildAccessID);
					if( tmpbp != null ){
						tmpbp.ChangeManageID(m_ManageID);
					}
				
				}break;
			case eTownEventAct.ChangeModel:	// モデルの変更
				{					
					TownHandleActionModelObj tmport = (TownHandleActionModelObj)pact;
					m_ManageID = tmport.m_ManageID;
					m_ObjID = tmport.m_ObjectID;
					FieldMapManager.EntryBuildState( m_ManageID, CallbackAreaBuild );
					TownBuildLinkPoint tmpbp = m_Builder.GetBuildTree().GetBuildPointTreeNode(m_BuildAccessID);
					if( tmpbp != null ){
						tmpbp.ChangeManageID( m_ManageID );
					}
				}break;
			case eTownEventAct.StepIn:
				break;
			case eTownEventAct.StepOut:
				break;
			case eTownEventAct.OpenSelectUI: // 選択UIの選択時アクション
				{
					// The model maker is anchored on m_MarkerNode and drawn 10 layers above this
					// handle.
					TownPartsModelMaker tmpclass = new TownPartsModelMaker( m_Builder, m_MarkerNode, gameObject, m_LayerID + 10 );
					m_Action.EntryAction(tmpclass, 0);
				}
				break;
			case eTownEventAct.CloseSelectUI: // 選択UIの閉じるアクション
				{
					// The maker is found by its type. If none is registered, closing does nothing.
					ITownPartsAction tmppts = m_Action.GetAction(typeof(TownPartsModelMaker));
					if( tmppts != null){
						TownPartsModelMaker tmpmm = (TownPartsModelMaker)tmppts;
						tmpmm.SetEndMark();
					}
				}break;
			case eTownEventAct.SelectOff:
				break;
			case eTownEventAct.MenuMode:	// メニュー外部呼だし系
				break;
			}
			return res;
		}

		/// <summary>
		/// おかぬし家のタッチイベント
		/// </summary>
		/// <param name="pself"></param>
		public override bool CalcTouchEvent(eTouchState fstate, TownBuilder pbuilder)
		{
			// Only the end of a touch reacts, and the method returns true for every touch state.
			if( fstate == eTouchState.End ){
				// 建設フェーズ終了予定
				if( IsCompleteAreaEvt() ){ 
					TownComComplete tmpcom = new TownComComplete(TownUtility.eResCategory.Area);
					tmpcom.m_BuildPoint = GetBuildAccessID();
					pbuilder.StackEventQue(tmpcom);
				}else{
					TownComUI tmpui = new TownComUI(true);
					tmpui.m_SelectHandle = this;
					tmpui.m_OpenUI = eTownUICategory.Area;
					tmpui.m_BuildPoint = GetBuildAccessID();
					pbuilder.StackEventQue(tmpui);
				}
			}
			return true;
		}

		public void CallbackAreaBuild( eCallBackType ftype, FieldObjHandleBuild pbase, bool fup )
		{
			switch( ftype ){
			case eCallBackType.MoveBuild:
				{
					// The move request goes from this handle's current build point to
					// pbase.m_BuildPoint, keeping the current manage and object IDs.
					TownBuildMoveAreaParam tmpev = new TownBuildMoveAreaParam(m_BuildAccessID, pbase.m_BuildPoint, m_ManageID, m_ObjID );
					m_Builder.BuildRequest(tmpev);
				}
				break;
			case eCallBackType.SwapBuild:
				{
					// The new object ID is read from the user's town data for this build point.
					TownPartsChangeArea tmpapc = new TownPartsChangeArea(m_Builder, this, m_BuildAccessID, UserTownUtil.GetTownPointToBuildData(m_BuildAccessID).m_ObjID);
					m_Action.EntryAction(tmpapc, 0);
					m_ManageID = UserTownUtil.GetTownPointToBuildData(m_BuildAccessID).m_ManageID;		// 更新一発目に常に再取得を実施するようにしておく
				}
				break;
			// CompBuild and LevelUp are accepted but cause no action.
			case eCallBackType.CompBuild:
			case eCallBackType.LevelUp:
				break;
			}
		}
		/// <summary>
		/// コリジョンアクティブ制御
		/// </summary>
		/// <param name="factive"></param>
		private void ChangeColliderActive(bool factive)
		{
			// Only the HitContent hit nodes are switched. Nothing happens if there is no
			// TownHitNodeState on this object.
			TownHitNodeState tmpstate = gameObject.GetComponent<TownHitNodeState>();
			if( tmpstate != null ){
				// コンテント(おみせ)
				tmpstate.SetHitActive(eTownOption.HitContent, factive);
			}
		}

		/// <summary>
		/// 家作成
		/// </summary>
		private bool CallAreaCreate( int fkeyid )
		{
			// Called by the frame event from PrepareMain. It returns true for every key.
			bool fret = true;
			switch( fkeyid ){
			case 0:	// (0)カメラ移動
				{
					float tmpper = m_Builder.m_GameCamera.GetSizePer();
					// The camera zooms to its maximum size, taking (int)((1 - tmpper) * 14) / 30
					// as its second argument. For example, tmpper 0.5 gives 7 / 30, about 0.233.
					m_Builder.m_GameCamera.SetSizeKey(m_Builder.m_GameCamera.GetSizeMax(), (int)((1.0f - tmpper) * 14) / 30.0f, false);
				}
				break;
			case 1:	// (10)半分エフェクト
				{
					TownEffectPlayer tmpeffect = TownEffectManager.CreateEffect(4);
					var _parent_tracker = gameObject.GetComponent<TownHitNodeState> ();
					// The effect sits at loc node 20 when that node exists, or at this object's
					// position otherwise. It is moved 50 units along Vector3.back and drawn 50
					// layers above the handle.
					Transform _tracking_transform = _parent_tracker.GetLocNode (20);
					if( _tracking_transform != null ) {
						tmpeffect.SetTrs( _tracking_transform.position + Vector3.back*50, Quaternion.identity, Vector3.one, m_LayerID + 50 );
					} else {
						tmpeffect.SetTrs( transform.position + Vector3.back*50, Quaternion.identity, Vector3.one, m_LayerID + 50 );
					}
					SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE( eSoundSeListDB.TOWN_BUILD, 1.0f, 0, -1, -1 );
				}
				break;
			case 2:	// (48)スフィア展開
				// This step turns on the content event key and builds the child handlers, which
				// the InitUp path does without any animation.
				m_Builder.SetEventActeiveKey( m_ContentAccessKey, true );
				BuildUpAreaHandle();
				m_IsAvailable = true;
				break;
			case 3:	// (60)完了
				// Going through the setter also lifts this object's input block, and then the
				// mission popups are switched on again.
				isUnderConstruction = false;
				MissionManager.SetPopUpActive(eXlsPopupTiming.PopTown, true);
				break;
			}
			return fret;
		}
		

		/// <summary>
		/// Pairs a scanned point's object with the TownBuildPakage added to it and with its DB
		/// access key, which BuildUpAreaHandle uses to find the hit node.
		/// </summary>
		[System.Serializable]
		public class CAreaBuildUpKey
		{
			public GameObject m_Object;
			public TownBuildPakage m_Pakage;
			public int m_AccessKey;
			
			public CAreaBuildUpKey(GameObject pobj, TownBuildPakage pakage, int fkey)
			{
				m_Object = pobj;
				m_Pakage = pakage;
				m_AccessKey = fkey;
			}
		}

		/// <summary>
		/// The counters and lists stay in step only through the Add methods. The getters index the
		/// lists directly, so an index at or past the count throws.
		/// </summary>
		[System.Serializable]
		public class CAreaPointSetUp
		{
			public List<CAreaBuildUpKey> m_BufNode;
			public int m_BufNum;
			public List<CAreaBuildUpKey> m_ContentNode;
			public int m_ContentNum;
			public List<CAreaBuildUpKey> m_LocNode;
			public int m_LocNum;
			public CAreaPointSetUp()
			{
				m_BufNode = new List<CAreaBuildUpKey>();
				m_BufNum = 0;
				m_ContentNode = new List<CAreaBuildUpKey>();
				m_ContentNum = 0;
				m_LocNode = new List<CAreaBuildUpKey>();
				m_LocNum = 0;
			}

			public int GetBufNum()
			{
				return m_BufNum;
			}
			public void AddBufPoint(CAreaBuildUpKey ppoint)
			{
				m_BufNode.Add(ppoint);
				m_BufNum++;
			}
			public CAreaBuildUpKey GetBufPoint(int findex)
			{
				return m_BufNode[findex];
			}
			
			public int GetContentNum()
			{
				return m_ContentNum;
			}
			public void AddContentPoint(CAreaBuildUpKey ppoint)
			{
				m_ContentNode.Add(ppoint);
				m_ContentNum++;
			}
			public CAreaBuildUpKey GetContentPoint(int findex)
			{
				return m_ContentNode[findex];
			}
		}
	}
}
