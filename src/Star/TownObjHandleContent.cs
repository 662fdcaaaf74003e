/*
 * Represents a content building in the town, set up from the town object master and tied both to
 * the field's build state and to a bind panel that places the characters staying there.
 * SetupHandle reads the master values, marks the build point as built, registers
 * CallbackContentsBuild and attaches the bind panel. Update then runs Init (PrepareMain until the
 * model is ready, then the sync key), Main (recomputes character icon positions after a ReFlesh
 * event) and the EndStart and End teardown. RecvEvent handles model swaps, selection blink, menu
 * mode and effects. ChangeModel cuts the panel link, remaps the build point and reruns setup
 * through ReSetUpHandle. Touches scale the model, then either send a pending item drop or open the
 * content UI.
 */
using UnityEngine;
using Network;

/// <summary>
/// タウンオブジェクト
/// フィールドの通信情報にもつながっているので建設、移動なども可能.
/// サーバーの建設情報をもとにその情報に合わせて稼働させる
/// スケジュールなどあう場合は更新かけて状態を一番最新のものに合わせる
/// </summary>
namespace Star
{
	//=============================================================================
	/// <summary>
	/// キャラクター系タウンオブジェ
	/// </summary>
	//=============================================================================
	public class TownObjHandleContent : TownObjModelHandle
	{
		/// 滞在場所調整
		private float m_MakerPos;

		/// <summary>
		/// Uniform model scale from the master. It is applied in PrepareMain and restored on
		/// StepIn, and the touch scale grows from it.
		/// </summary>
		private float m_BaseSize;
		
		/// <summary>
		/// Model local position from the master X and Y offsets, with z fixed at 1.
		/// </summary>
		private Vector3 m_Offset;

		/// <summary>
		/// When true, the next touch end sends a drop-item request instead of opening the UI.
		/// </summary>
		bool m_ItemUp;

		/// <summary>
		/// Bind panel for this building's manage ID. ReSetUpHandle re-keys it when the model
		/// changes.
		/// </summary>
		BindTownCharaMap m_BindCtrl;
		/// <summary>
		/// Set by a ReFlesh event and consumed once in Main.
		/// </summary>
		bool		m_ReBindPos;
		/// <summary>
		/// -1 means Init activates the fixed key derived from the object ID. ChangeModel stores the
		/// key returned by BackLinkCut instead.
		/// </summary>
		int			m_SyncKey;
		public enum eState
		{
			Init = 0,
			Main,
			Sleep,
			EndStart,
			End,
		}
		public eState		m_State;

		//=================================================================
		/*!
		 *	@!brief		ハンドルを設定
		 *	
		 *	@param[in]	objID			オブジェマスター
		 *	@param[in]	buildPointIndex	Build情報上の配置場所
		 *	@param[in] fmanageid		フィールド管理番号	
		 *	@param[in] sortingOrder		描画順序
		 */
		//=================================================================
		public override void SetupHandle(int objID, int buildPointIndex, long fmanageid, int sortingOrder, byte ftimekey, bool finitbuild)
		{
			//ここでオブジェクトマスタから取って肉付け
			TownObjectListDB_Param param = TownObjectListDB_Ext.GetParam( GameSystem.Inst.DbMng.TownObjListDB, objID );
			// These master values are read again in ReSetUpHandle when the object changes.
			m_MakerPos = param.m_MarkerPos;
			m_BaseSize = param.m_BaseSize;
			m_Offset.x = (float)param.m_OffsetX;
			m_Offset.y = (float)param.m_OffsetY;
			m_Offset.z = 1f;

			//アニメ対応がまだ仕様外なので最初のアニメを適当に採用する
			m_ResourceID = param.m_ResourceID * 100;

			bool isbuildnow = true;

			// The build point is marked as built before the base setup runs.
			TownBuildLinkPoint linknode = m_Builder.GetBuildTree().GetBuildMngIDTreeNode(fmanageid);
			if (linknode != null)
			{
				linknode.SetBuilding(isbuildnow);
			}

			//初期化
			base.SetupHandle(objID, buildPointIndex, fmanageid,
				sortingOrder, ftimekey, finitbuild);


			//フィールドと接続
			FieldMapManager.EntryBuildState(fmanageid, CallbackContentsBuild);

			//所持キャラを変わるバインドパネルを取得しセットする
			m_BindCtrl = m_Builder.GetCharaBind(m_ManageID, true);
			// The panel is placed on this transform and layer at the marker height.
			m_BindCtrl.SetLinkBindKey( m_Transform, m_LayerID, m_MakerPos );


			// No stored key, so Init falls back to SyncFixKey.
			m_SyncKey = -1;
		}

		//=================================================================
		/*!
		 *	@!brief	生成初回発動関数
		 */
		//=================================================================
		protected override bool PrepareMain()
		{
			// The base preparation must finish before m_Obj can be adjusted. Until then Update
			// stays in Init.
			if( base.PrepareMain() == false ) {
				return false;
			}

			//スケール調整
			m_Obj.transform.localPosition = m_Offset;

			//調整したモデルに触れるコライダに変更
			MakeColliderLink(m_Obj);
			m_Obj.transform.localScale = Vector3.one * m_BaseSize;

			if (m_InitUp == false)
			{
			}

			return true;
		}

		//=================================================================
		//! 生成と破棄のUpdate：Build経由のUpdate
		//=================================================================
		private void Update()
		{
			switch (m_State)
			{
			case eState.Init:
				if( m_IsPreparing == true ) {
					// Once preparation is done, the building goes to Main and activates its sync
					// key: the stored key if ChangeModel set one, otherwise the fixed key.
					if( PrepareMain() == true ) {
						m_State = eState.Main;

						//キーマップ情報を構築する
						if( m_SyncKey >= 0 ) {
							m_Builder.SetActiveSyncKey( m_SyncKey );
						}
						else {
							m_Builder.SetActiveSyncKey( TownUtility.SyncFixKey(m_ObjID) );
						}
					}
				}
				break;
			case eState.Main:
				// Runs once per ReFlesh event.
				if( m_ReBindPos == true ) {
					m_BindCtrl.CalcCharaPopIconPos(m_ManageID, m_LayerID, m_MakerPos);

					m_ReBindPos = false;
				}
				break;
			case eState.Sleep:
				break;

			case eState.EndStart:
				// EndStart waits one frame before End.
				m_State = eState.End;
				break;
			case eState.End:
				//集合なし
				base.Destroy();

				break;
			default:
				break;
			}

			// Actions update after the state switch, the reverse of the character handler's order.
			m_Action.PakageUpdate();	//行動更新
		}

		//=================================================================
		//! 自身はまだゲームに反映されていない：ビルドマネージャーから
		//! 最後の後片付けが終わったら消滅してください
		//=================================================================
		public override void DestroyRequest()
		{

			//画像のリセットだけ
			m_State = eState.EndStart;

			//フィールド接続を解除
			FieldMapManager.EntryBuildState(m_ManageID, null);

			// Cut the panel's character links using the fixed key for this object ID.
			m_BindCtrl.BackLinkCut( m_Builder, m_ManageID, m_LayerID, TownUtility.SyncFixKey(m_ObjID) );
		}

		//=================================================================
		//! 自身はゲームに完全反映されているのでデストロイして消滅
		//=================================================================
		public override void  Destroy()
		{
			//フィールド接続を解除
			FieldMapManager.EntryBuildState(m_ManageID, null);

			//ビルドポイントを開放
			TownBuildLinkPoint linknode = m_Builder.GetBuildTree().GetBuildMngIDTreeNode(m_ManageID);
			// Free the build point: it no longer holds a building and its manage ID becomes -1.
			if (linknode != null)
			{
				linknode.SetBuilding(false);
				linknode.ChangeManageID(-1L);
			}

			m_State = eState.EndStart;
			base.Destroy();
		}

		//=================================================================
		//! 自身はアクティブ状態なままもろもろ差し替えるIDのみ違った場合実行される
		//=================================================================
		void ReSetUpHandle(int objID, long fmanageid)
		{
			// The base is set up again at the same build point, layer and time key, as a
			// non-initial build. The master values are then reloaded, resources are prepared
			// again, and the state returns to Init, so Update runs PrepareMain on the new model.
			base.SetupHandle( objID, m_BuildAccessID, fmanageid, m_LayerID, m_TimeKey, false );
			TownObjectListDB_Param param = TownObjectListDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjListDB, objID);
			m_MakerPos = param.m_MarkerPos;
			m_BaseSize = param.m_BaseSize;
			m_Offset.x = (float)param.m_OffsetX;
			m_Offset.y = (float)param.m_OffsetY;
			m_Offset.z = 1f;

			//アニメ対応がまだ仕様外なので最初のアニメを適当に採用する
			m_ResourceID = param.m_ResourceID * 100;
			m_TownObjResource.SetupResource(this);
			m_TownObjResource.Prepare();
			m_IsPreparing = true;
			m_IsAvailable = false;
			m_State = eState.Init;

			// The node is found by build point, because the manage ID has just changed.
			TownBuildLinkPoint linknode = m_Builder.GetBuildTree().GetBuildPointTreeNode(m_BuildAccessID);
			if (linknode != null)
			{
				linknode.ChangeManageID(m_ManageID);
			}

			// The panel is re-placed and re-keyed to the new manage ID.
			m_BindCtrl.SetLinkBindKey( m_Transform, m_LayerID, m_MakerPos );
			m_BindCtrl.ChangeManageID( fmanageid );
		}

		#region TownObjHandleモデルハンドルイベント
		//========================
		//モデルハンドルイベント
		//========================

		//=================================================================
		//! タウン行動：イベント行動
		//! 他の派生先との切り分け必要
		//=================================================================
		public override bool RecvEvent( ITownHandleAction pact )
		{
			bool ret = false;
			switch( pact.m_Type ) {
			case eTownEventAct.ReFlesh:
				m_ReBindPos = true;
				break;
			case eTownEventAct.ChangeObject:
				{
					TownHandleActionChangeObj act = (TownHandleActionChangeObj)pact;
					// The object change runs as a queued action on the current model.
					TownPartsChangeModel action = new TownPartsChangeModel(m_Obj, this, act.m_ObjectID, act.m_ManageID);
					m_Action.EntryAction( action, 0 );
				}
				break;
			case eTownEventAct.ChangeModel:
				{
					TownHandleActionModelObj act = (TownHandleActionModelObj)pact;

					//現在情報のリンクを切る
					m_SyncKey = m_BindCtrl.BackLinkCut( m_Builder, m_ManageID, m_LayerID );
					FieldMapManager.EntryBuildState(act.m_ManageID, CallbackContentsBuild);

					//ビルドポイントを変更
					TownBuildLinkPoint linknode = m_Builder.GetBuildTree().GetBuildPointTreeNode(m_BuildAccessID);
					if (linknode != null)
					{
						linknode.ChangeManageID(act.m_ManageID);
					}

					// The old model is removed before ReSetUpHandle builds the new one.
					DesModel();
					ReSetUpHandle( act.m_ObjectID, act.m_ManageID );

					TownEffectPlayer eff = TownEffectManager.CreateEffect( (int)TownEffectManager.eBootEffect.UNION );
					eff.SetTrs(transform.position, Quaternion.identity, Vector3.one, m_LayerID + 30);
				}
				break;

			case eTownEventAct.StepIn:
				// StepIn restores the base scale.
				m_Obj.transform.localScale = Vector3.one * m_BaseSize;
				break;

			case eTownEventAct.StepOut:
				break;

			case eTownEventAct.SelectTouch:
				TownHandleActionTouchSelect select = pact as TownHandleActionTouchSelect;
				TownPartsModelBlink blink;
				blink = (TownPartsModelBlink)m_Action.GetAction(typeof(TownPartsModelBlink));
				// Selecting starts a blink only if none is running. Deselecting, or SelectOff,
				// ends the running blink.
				if ( select.m_Select == true ) {
					if ( blink == null ) {
						blink = new TownPartsModelBlink(m_Obj, 0.3f, 0.7f, 1.5f);
						m_Action.EntryAction(blink, 0);
					}
				}
				else if ( blink != null ) {
					blink.SetEndMark();
				}
				break;

			case eTownEventAct.SelectOff:
				blink = (TownPartsModelBlink)m_Action.GetAction(typeof(TownPartsModelBlink));
				if( blink != null ) {
					blink.SetEndMark();
				}
				break;

			case eTownEventAct.MenuMode:
				{
					TownHandleActionMenuMode menu = (TownHandleActionMenuMode)pact;
					// Shows or hides the panel's characters to match the menu mode.
					m_BindCtrl.SetViewActive(menu.m_Mode);
				}
				break;

			case eTownEventAct.PlayEffect:
				{
					TownHandleActionEffectPlay play = (TownHandleActionEffectPlay)pact;
					//エフェクト出す
					TownEffectPlayer eff = TownEffectManager.CreateEffect(play.m_EffectNo);
					// The effect plays at the model position plus the event's offset, 30 layers
					// above the building.
					eff.SetTrs(m_Obj.transform.position + play.m_OffsetPos, Quaternion.identity, play.m_Size, m_LayerID + 30);
				}
				break;
			}

			// Returns false for every event type.
			return ret;
		}
		//========================
		//モデルハンドルイベント(派生)
		//========================
		#endregion

		//=================================================================
		//! フィールドからの建物状態コールバック
		//=================================================================
		public void CallbackContentsBuild(eCallBackType ftype, FieldObjHandleBuild pbase, bool fup)
		{
			switch( ftype ) {
			case eCallBackType.MoveBuild:
				{
					// When the building moves on the field, its panel links are cut and a build
					// move is requested from the current point to the field's point, carrying the
					// cut key.
					int synckey = m_BindCtrl.BackLinkCut( m_Builder, m_ManageID, m_LayerID );
					TownBuildMoveBufParam param = new TownBuildMoveBufParam(m_BuildAccessID, pbase.m_BuildPoint, m_ManageID, m_ObjID, synckey, null);
					m_Builder.BuildRequest( param );
				}
				break;
			case eCallBackType.SwapBuild:
				{
					int synckey = m_BindCtrl.BackLinkCut( m_Builder, m_ManageID, m_LayerID );
					TownBuildMoveBufParam param = new TownBuildMoveBufParam(m_BuildAccessID, pbase.m_BuildPoint, m_ManageID, m_ObjID, synckey, null);
					m_Builder.BuildRequest( param );
					m_BindCtrl.BackLinkCut( m_Builder, m_ManageID, m_LayerID );
				}
				break;
			case eCallBackType.CompBuild:
			case eCallBackType.LevelUp:
				break;
			}
		}

		//=================================================================
		/*!
		 *	@!brief		//アイテム交換による結果
		 */
		//=================================================================
		public void CallbackItemUpResult(IFldNetComModule phandle)
		{
		}



		#region ITownObjectHandlerの派生処理

		//=================================================================
		/*!
		 *	@!brief		// クリック処理
		 */
		//=================================================================
		public override bool CalcTouchEvent(eTouchState fstate, TownBuilder pbuilder)
		{
			TownComUI comui;
			bool isother;
			switch (fstate)
			{
			case eTouchState.Begin:
				// Touch start grows the model to 1.1 times its base scale over 0.1 s, reusing a
				// running scale action. Example: base 2 becomes 2.2.
				TownPartsTouchScale action = (TownPartsTouchScale)m_Action.GetAction(typeof(TownPartsTouchScale));
				if (action == null) {
					action = new TownPartsTouchScale(
						m_Obj.transform,
						Vector3.one * m_BaseSize,
						Vector3.one * m_BaseSize * 1.1f, 0.1f);
					m_Action.EntryAction(action, 0);
				}
				action.SetStepIn();
				break;
			case eTouchState.Cancel:
				//押下時演出
				//OIFRA終了時の演出
				action = (TownPartsTouchScale)m_Action.GetAction(typeof(TownPartsTouchScale));
				// Cancel shrinks back only if a scale action exists.
				if (action != null )
				{
					action.SetStepOut();
				}
				break;
			case eTouchState.End:
				isother = true;

				// A pending item drop takes the whole tap: the request is sent and the UI does not
				// open.
				FieldObjHandleBuild build = FieldMapManager.GetBuildState(m_ManageID);
				if( build != null ) {
					if( m_ItemUp == true ) {
						build.SendDropItemCom(CallbackItemUpResult);
						m_ItemUp = false;
						isother = false;
					}
				}

				if ( isother == true ) {
					// 待ち時間を終えたレベルアップはこのタッチで完了する
					if( UserTownUtil.IsManageIDToPreComplete(m_ManageID) == true ) {
						TownComComplete pevent = new TownComComplete(TownUtility.eResCategory.Content);
						pevent.m_BuildPoint = m_BuildAccessID;
						pevent.m_ManageID = m_ManageID;
						pbuilder.StackEventQue( pevent );
					}
					comui = new TownComUI(true);
					comui.m_SelectHandle = this;
					comui.m_BuildPoint = GetBuildAccessID();
					comui.m_OpenUI = eTownUICategory.Content;
					comui.m_BuildPoint = m_BuildAccessID;
					pbuilder.StackEventQue( comui );

					GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.SYS_DECISION_1, 1f, 0, -1, -1);
				}

				//処理が終わった
				//押下時演出
				//OIFRA終了時の演出
				action = (TownPartsTouchScale)m_Action.GetAction(typeof(TownPartsTouchScale));
				if (action != null)
				{
					action.SetStepOut();
				}
				break;
			}

			return true;
		}

		#endregion
	}
}
