/*
 * Drives one character shown in the town: it builds the character's model, walks it between the
 * room access point and the building the field-side character stays in, and mirrors that
 * character's item-drop state as a frame on the model. Update runs a small state machine. Init
 * calls PrepareMain until the model is ready, Main polls the field character, Sleep waits for a
 * Rebind event, and EndStart and End play the exit motion and then destroy the object. Positions
 * and layers arrive through RecvEvent, while building moves arrive through FeedBackCharaCallBack,
 * which PrepareMain registers. SetUpChara must run first, since it sets the manage ID, model and
 * state that every later step reads.
 */
using System.Collections.Generic;
using UnityEngine;
using Network;

/// <summary>
/// タウン内のキャラクター
/// 表示とともに滞在タイプの管理
/// フィールド通訳へのコールバック
/// </summary>
namespace Star
{
	//=============================================================================
	/// <summary>
	/// タウン内のキャラクター
	/// </summary>
	//=============================================================================
	public class TownObjHandleChara : ITownObjectHandler
	{
		/// <summary>
		/// Sleep is entered only from BindFade and left only when a Rebind event sets m_RebindWait.
		/// EndStart is set by DestroyRequest.
		/// </summary>
		private enum eState
		{
			Init = 0,
			Main,
			Sleep,
			EndStart,
			End,
		}

		/// <summary>TownCharaModel.PlayMotion の番号. 2 が退場</summary>
		public enum eAnimeCategory
		{
			EXIT = 2,
		}

		/// <summary>
		/// Master character ID read through the field manage number in SetUpChara. It is passed to
		/// the HUD and the popup.
		/// </summary>
		public int m_CharaID;

		private TownCharaModel  m_CharaIcons;
		private GameObject m_RenderObject;

		private enum eCharaUI
		{
			Non = 0,
			/// <summary>吹き出し</summary>
			PopUp,
			/// <summary>トレーニング</summary>
			Traning,
			Item,
			Money,
		}

		/// <summary>
		/// Manage ID of the building the character is heading to or bound at.
		/// TownDefine.ROOM_ACCESS_MNG_ID means the room. It is compared with the field character's
		/// stay building to decide whether a move is needed.
		/// </summary>
		private long m_LinkAccessMngID;
		/// <summary>
		/// Step counter for PrepareMain. Step 0 does the one-time linking and first move, and step
		/// 1 waits for the base preparation.
		/// </summary>
		private int m_BuildUpStep;
		/// <summary>
		/// Set from the field character on an Event callback. CallbackTouchItemEvt reads it and
		/// resets it to 0.
		/// </summary>
		private int m_PopUpMessageID;

		//デストロイ時ベクトル情報入れ替えの為にとっとく
		private long m_BindManageID;
		/// <summary>
		/// True while the model shows the new-item frame, so Update changes the frame only when
		/// IsTouchItemNew flips, not every frame.
		/// </summary>
		private bool m_ScheduleItemNew;

		/// <summary>
		/// Set by a Rebind event and consumed once in the Sleep state.
		/// </summary>
		private bool m_RebindWait;

		private eState m_State;


		//=========================================================================
		/// <summary>
		/// 
		/// </summary>
		//=========================================================================
		public TownObjHandleChara() : base()
		{
			
		}

		//=========================================================================
		/// <summary>
		/// 
		/// </summary>
		//=========================================================================
		public TownCharaModel GetModel()
		{
			return m_CharaIcons;
		}

		//=================================================================
		/*!
		 *	@!brief		キャラを設定
		 *	
		 *	@param[in] fmngid	フィールド管理番号
		 */
		//=================================================================
		public void SetUpChara(long fmngid)
		{
			//spineモデルのプレハブを作成
			//scheduleのbuildmanageidからビルドポイントに配置する

			//はじまり配置
			m_State = eState.Init;
			// Field manage number. Every later lookup of the field character through
			// FieldMapManager uses it.
			m_ManageID = fmngid;
			m_CharaID = UserCharaUtil.GetCharaParam(fmngid).m_CharaID;	//CharaIDが欲しいだけなら、GameSystem.DbMng.CharaListDBの曲面で、CharaIDから探すほうがいいです。（マスターは管理番号ではないので。管理番号は人数分持っている。）

			// Start at the room access point, since PrepareMain queues the first walk from there.
			m_LinkAccessMngID = TownDefine.ROOM_ACCESS_MNG_ID;

			m_RenderObject = m_Builder.GetGeneralObj(eTownObjectType.CHARA_MODEL);
			m_CharaIcons = m_RenderObject.AddComponent<TownCharaModel>();
			// Model scale is 0.325, lifted by 0.375 units (0.75 × 0.5) above the handle.
			m_CharaIcons.SetCharaModel(this, m_ManageID, 0.325f, Vector3.up * 0.75f * 0.5f);
			m_RenderObject.transform.SetParent(m_Transform, false);
			// Update's Init state keeps calling PrepareMain while m_IsPreparing is set.
			Prepare();
			m_CharaIcons.PlayMotion(0);
			m_RenderObject.SetActive(true);

			// -1 matches no bind panel, so the first MovePosition counts as a panel change and
			// snaps instead of tweening.
			m_BindManageID = -1;
		}

		//=================================================================
		//! キャラを移動させる
		//=================================================================
		public void BindBuildPoint(bool frebind = false)
		{
			// Rebind path after a Sleep. The character is re-attached at once to the panel of its
			// current link, motion 0 restarts to replace the exit motion BindFade played, and the
			// bind ID is cleared so the next position update snaps.
			if (frebind)
			{
				BindTownCharaMap bindpanel = m_Builder.GetCharaBind( m_LinkAccessMngID, true );
				bindpanel.BindGameObject(this);
				m_CharaIcons.PlayMotion(0);
				m_BindManageID = -1;
				return;
			}

			//管理IDのビルドポイントを取る
			TownBuildTree buildtree = m_Builder.GetBuildTree();
			TownBuildLinkPoint containnode = buildtree.GetBuildMngIDTreeNode(m_LinkAccessMngID);
			// Bind only when the node exists and holds a building. Otherwise the character walks
			// back to the room and the link is reset to the room.
			if( containnode != null && containnode.IsBuilding() == true  )
			{
				//建物があるので部屋に配属
				BindTownCharaMap bindpanel = m_Builder.GetCharaBind( m_LinkAccessMngID, true );
				bindpanel.BindGameObject(this);
			}
			else
			{
				//部屋に戻る
				m_Action.EntryAction(
					new TownPartsMoveChara(this, m_Builder, m_LinkAccessMngID, TownDefine.ROOM_ACCESS_MNG_ID),
					 0 );	//キャラ移動中

				// Reset only after queueing the move, because the move object takes the old link
				// as its start.
				m_LinkAccessMngID = TownDefine.ROOM_ACCESS_MNG_ID;
			}
		}

		//=================================================================
		/*!
		 *	@!brief	生成初回発動関数
		 */
		//=================================================================
		protected override bool PrepareMain()
		{
			bool ret = false;
			switch( m_BuildUpStep ) {
			case 0:
				m_LinkAccessMngID = TownDefine.ROOM_ACCESS_MNG_ID;
				FieldObjHandleChara chara = FieldMapManager.GetCharaState(m_ManageID);
				// From here on, building moves of the field character reach FeedBackCharaCallBack.
				chara.LinkFeedBackCall(FeedBackCharaCallBack);

				//とりあえず入り口まで向かう
				m_LinkAccessMngID = chara.GetStayBuildMngID();
				// First walk goes from the room access point to the building the field character
				// stays in.
				m_Action.EntryAction(
					new TownPartsMoveChara(this, m_Builder, TownDefine.ROOM_ACCESS_MNG_ID, m_LinkAccessMngID),
					 0 );	//キャラ移動中
				// Shows the plain frame for the schedule tag item level, the same frame Update
				// restores when a new item is cleared.
				ClrCharaHaveItem( chara.GetScheduleTagItemLevel() );

				m_BuildUpStep++;
				break;
			case 1:
				// Step 1 repeats on each Update until the base preparation reports done. Switching
				// to Main then stops Init from calling this again.
				if( base.PrepareMain() == true ) {
					ret = true;
					m_State = eState.Main;
				}
				break;

			default:
				break;
			}

			return ret;
		}

		//=================================================================
		//! フィールドマップ対応の場合でキャラの情報が
		//! 消えている場合の消滅処理
		//=================================================================
		public override void DestroyRequest()
		{
			//ビルド来てるかもなので同じ場所に居てもらう
			Vector3 pos = m_Transform.position;
			// Detach from the parent but keep the world position, so the character stays where it
			// is while it plays out its exit.
			m_Transform.SetParent(null, true);
			m_Transform.position = pos;
			m_State = eState.EndStart;
		}

		//=================================================================
		//! 一定時間経過後に消滅処理を行う
		//=================================================================
		public override void Destroy()
		{
			// Hand the model back to the builder and drop the reference, so a second Destroy does
			// not release it twice.
			if (m_RenderObject != null)
			{
				m_Builder.ReleaseCharaMarker(m_RenderObject);
				m_RenderObject = null;
			}
			m_CharaIcons = null;
			base.Destroy();
		}

		//=================================================================
		// キャラクターを管理
		//=================================================================
		private void Update()
		{
			// The action package is updated before the state switch on every frame, in every
			// state, including End.
			m_Action.PakageUpdate();

			switch (m_State)
			{
			case eState.Init:
				if (m_IsPreparing == true) {
					PrepareMain();
				}
				break;

			case eState.Main:
				FieldObjHandleChara chara = FieldMapManager.GetCharaState(m_ManageID);
				// If the field character is gone, Main does nothing this frame.
				if( chara != null ) {
					//アイテム交換状態チェック
					if( chara.IsTouchItemNew() == true ) {
						if( m_ScheduleItemNew == false ) {
							// Example: with touch item level 1 the frame becomes 3 (see
							// SetCharaHaveItem). When the item clears, the frame returns to the
							// plain frame for the schedule tag item level.
							SetCharaHaveItem( chara.GetTouchItemNewLevel() );
							m_ScheduleItemNew = true;
						}
					}
					else {
						if( m_ScheduleItemNew == true ) {
							ClrCharaHaveItem( chara.GetScheduleTagItemLevel() );
							m_ScheduleItemNew = false;
						}
					}
				}
				break;

			case eState.Sleep:
				//re bind設定は外部から設定する
				if( m_RebindWait == true ) {
					m_RebindWait = false;
					m_State = eState.Main;
					BindBuildPoint( true );
				}
				break;
			case eState.EndStart:
				// m_BindManageID is the last panel that positioned the character. If that panel is
				// still found, it takes the character back before the exit motion starts.
				BindTownCharaMap bindpanel = m_Builder.GetCharaBind( m_BindManageID, true );
				if( bindpanel != null ) {
					bindpanel.ReBindGameObject(this);
				}
				// Motion 2 is EXIT. The End state waits for it to finish.
				m_CharaIcons.PlayMotion(2);
				m_State = eState.End;
				break;

			case eState.End:
				// First release the model through the handler's own Destroy, then remove the Unity
				// game object.
				if (m_CharaIcons.IsPlaying(2) == false)
				{
					Destroy();
					Destroy(gameObject);
				}
				break;

			default:
				break;
			}
		}

		//=================================================================
		// イベントを受ける
		//=================================================================
		public override bool RecvEvent( ITownHandleAction pact )
		{
			bool ret = false;
			// MovePos is a position sent by a bind panel, LinkCutPos means the panel's link is
			// gone, and Rebind wakes the character from Sleep. The method returns false in every
			// case.
			if( pact.m_Type == eTownEventAct.MovePos ) {
				TownHandleActionMovePos act = (TownHandleActionMovePos)pact;
				MovePosition( act.m_MovePos, act.m_ManageID, act.m_LayerID );
			}
			else if( pact.m_Type == eTownEventAct.LinkCutPos ) {
				TownHandleActionLinkCut act = (TownHandleActionLinkCut)pact;
				BindFade( null, act.m_LayerID );
			}
			else if( pact.m_Type == eTownEventAct.Rebind ) {
				m_RebindWait = true;
			}
			return ret;
		}

		//=================================================================
		// ゲームオブジェクトの表示反映
		//=================================================================
		public override void SetEnableRender(bool flg)
		{
			// The model is null before SetUpChara and after Destroy. The flag is stored either
			// way.
			if (m_CharaIcons != null)
			{
				m_CharaIcons.SetRenderActive(flg);
			}
			m_IsEnableRender = flg;
		}

		//=================================================================
		// 移動 : 管理番号が異なる場合は移動とみなす
		//=================================================================
		void MovePosition(Vector3 ftarget, long faccessid, int flayerid)
		{
			// A different panel ID means the character has just been placed somewhere new, so it
			// snaps (or retargets in 0.01 s). The same panel means a move within it, so it tweens
			// over 0.2 s. Example: the first MovePos after SetUpChara has m_BindManageID -1 and
			// snaps.
			if( m_BindManageID != faccessid ) {
				//初回は移動せず
				TownPartsTweenPos action = (TownPartsTweenPos)m_Action.GetAction(typeof(TownPartsTweenPos));
				if( action != null ) {
					action.ChangePos(ftarget, 0.01f);
				}
				else {
					m_Transform.localPosition = ftarget;
				}
			}
			else {
				TownPartsTweenPos action = (TownPartsTweenPos)m_Action.GetAction(typeof(TownPartsTweenPos));
				if( action != null ) {
					action.ChangePos(ftarget, 0.2f);
				}
				else {
					m_Action.EntryAction(
						new TownPartsTweenPos(m_Transform, ftarget, 0.2f),
						 0 );	//キャラ移動中
				}
			}
			// The character draws 10 layers above the panel's layer. CallbackTouchItemEvt puts its
			// effects 20 above that.
			m_LayerID = flayerid + 10;
			m_CharaIcons.ChangeLayer( flayerid + 10 );


			m_BindManageID = faccessid;
		}

		//=================================================================
		//! 接続先がなくなったの子孫からは透過する
		//=================================================================
		void BindFade(Transform parent, int flayerid)
		{
			//孫生成の場合移動は切る
			if( parent == null ) {
				// Only a null parent is passed from RecvEvent. The character then plays the exit
				// motion and sleeps until a Rebind event.
				m_CharaIcons.PlayMotion(2);

				m_State = eState.Sleep;
			}

			// The layer follows the panel whether or not the character went to sleep.
			m_LayerID = flayerid + 10;
			m_CharaIcons.ChangeLayer( flayerid + 10 );
		}

		//=================================================================
		//! フィールドからもらった際コールバック
		//=================================================================
		public void FeedBackCharaCallBack(eCallBackType ftype, FieldObjHandleChara pbase)
		{
			switch( ftype ) {
			case eCallBackType.ScheduleChange:
				break;
			case eCallBackType.MoveBuild:
				//ビルドを仲介する
				if ( m_LinkAccessMngID != pbase.GetStayBuildMngID() ) {
					m_Action.EntryAction(
						new TownPartsMoveChara(this, m_Builder, m_LinkAccessMngID, pbase.GetStayBuildMngID()),
						 0 );	//キャラ移動中
					m_LinkAccessMngID = pbase.GetStayBuildMngID();
				}
				break;
			case eCallBackType.Event:
				// Kept for the next popup built in CallbackTouchItemEvt.
				m_PopUpMessageID = pbase.GetScheduleToPopMessageID();
				break;
			}
		}

		//=================================================================
		/*!
		 *	@brief		//アイテム交換による結果
		 */
		//=================================================================
		void CallbackTouchItemEvt(IFldNetComModule phandle)
		{
			FieldObjHandleChara chara;
			int i,max;
			// Result of the drop request started in CalcTouchEvent. The handle is expected to be a
			// party script carrying the item-up state.
			FldComPartyScript comi = phandle as FldComPartyScript;
			ComItemUpState work = comi.GetUpItemState();

			TownPartsGetItem plgitem = null;
			List<TownPartsGetItem> addlist = new List<TownPartsGetItem>();

			max = work.GetNewListNum();
			// With no new items, only the point effect plays.
			if( max != 0 ) {
				// Any received item unlocks the town character-touch mission action.
				MissionManager.UnlockAction(eXlsMissionSeg.Town, eXlsMissionTownFuncType.CharaTouchItem);
				for( i = 0; i < max; i ++ ) {
					ComItemUpState.UpCategory upwork = work.GetNewListAt(i);
					switch (upwork.m_Category) {
					case ComItemUpState.eUpCategory.Item:
							MainComResultItem wkitem = new MainComResultItem( upwork.m_No, (int)upwork.m_Num );
							m_Builder.StackEventQue( wkitem );
						break;
					case ComItemUpState.eUpCategory.Money:
							MainComResultPlayerItem wkmoney = new MainComResultPlayerItem( MainComResultPlayerItem.eCategory.Money, upwork.m_Num );
							m_Builder.StackEventQue(wkmoney);
						break;
					case ComItemUpState.eUpCategory.Stamina:
							MainComResultPlayerItem wkstamina = new MainComResultPlayerItem( MainComResultPlayerItem.eCategory.Stamina, upwork.m_Num );
							m_Builder.StackEventQue( wkstamina );
						break;
					case ComItemUpState.eUpCategory.Point:
						// Points also play an effect at the model, 20 layers above the character.
						TownEffectPlayer point = TownEffectManager.CreateEffect( (int)TownEffectManager.eBootEffect.KRR00 );
						point.SetTrs(m_RenderObject.transform.position, Quaternion.identity, Vector3.one,
							m_LayerID + 20
						);
							MainComResultPlayerItem wkpoint = new MainComResultPlayerItem( MainComResultPlayerItem.eCategory.KRRPoint, upwork.m_Num );
							m_Builder.StackEventQue(wkpoint);
						break;
					case ComItemUpState.eUpCategory.FriendShip:
						//抱擁による引継ぎ
						//解放条件なので状態は変更されないはず
						break;
					}

					//ポンと表示する
					plgitem = new TownPartsGetItem(m_Builder, upwork.m_Category,
						(int)work.GetNewListAt(i).m_Num, m_Transform.position - Vector3.up * 0.2f * (float)i,
						0.2f * i);
					addlist.Add(plgitem);
					m_Action.EntryAction(
								plgitem,
								(int)eTownAction.PrioGetItem + i
							 );	//アイテムポンなのでPrioを高く
				}
			}
			else {
				TownEffectPlayer point = TownEffectManager.CreateEffect( (int)TownEffectManager.eBootEffect.KRR00 );
				point.SetTrs(m_RenderObject.transform.position, Quaternion.identity, Vector3.one,
					m_LayerID + 20
				);
			}

			//アイテム持ち状態がなくなれば吹き出しを見せる
			chara = FieldMapManager.GetCharaState(m_ManageID);
			// The popup is queued only in the field character's special pop-up key mode. It
			// carries the list of popped items.
			if( chara.IsPopUpKeySpMode() == true ) {
				TownComCharaPopup pop = new TownComCharaPopup();
				pop.m_CharaID = m_CharaID;
				pop.m_ManageID = m_ManageID;
				pop.m_Position = this.CacheTransform.position;
				if( m_PopUpMessageID != 0 ) {
					pop.m_MessageID = chara.GetScheduleToPopMessageID();
				}
				else {
					pop.m_MessageID = m_PopUpMessageID;
					m_PopUpMessageID = 0;
				}
				pop.m_SpecialNo = 0;
				pop.m_TownObjectID = chara.GetStayToTownObjectID();
				pop.m_MessageID = chara.GetTagDropMessageID();
				pop.m_SpecialNo = 1;
				pop.m_PartsGetItemList = addlist;

				m_Builder.StackEventQue( pop );
			}

			// The drop state is cleared after the result has been turned into events.
			chara.ClearDropItemState();
		}

		//=================================================================
		// クリック時の処理
		//=================================================================
		public override bool CalcTouchEvent(eTouchState fstate, TownBuilder pbuilder)
		{
			// Only the end of a touch acts. The method returns true for every touch state.
			if (fstate == eTouchState.End )
			{
				FieldObjHandleChara chara = FieldMapManager.GetCharaState(m_ManageID);
				// A pending new item takes priority. It starts the drop request with
				// CallbackTouchItemEvt as the result handler, plays the select sound and marks the
				// tag as raised.
				if( chara.IsTouchItemNew() == true ) {
					//アイテムイベントを抱えていたらアイテムイベントを発生させて終了
					chara.CalcScheduleChangeTagDrop(CallbackTouchItemEvt);
					GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.TOWN_EVENT_ICON_SELECT, 1f, 0, -1, -1);
					chara.SetScheduleChangeTagUp();
				}
				else {
					//アイテムがお預け状態ならUIを出さない
					TownPartsCharaHud hud = (TownPartsCharaHud)m_Action.GetAction(typeof(TownPartsCharaHud));
					// Only one HUD at a time: a second tap while it exists does nothing.
					if( hud == null ) {
						hud = new TownPartsCharaHud(
							m_Builder, m_Transform, new Vector3(-0.3f, 0.3f, 0f), m_CharaID, chara.GetScheduleToPopMessageID());
						m_Action.EntryAction(hud, 0 );
					}
				}
			}

			return true;
		}

		//=================================================================
		/*!
		 *	@brief		
		 */ 
		//=================================================================
		public void SetCharaHaveItem( int flevel )
		{
			// Item frames sit 2 above the plain frames. Example: level 1 shows frame 3 with an
			// item and frame 1 without.
			m_CharaIcons.ChangeFrame(2 + flevel);
		}

		//=================================================================
		/*!
		 *	@brief		
		 */ 
		//=================================================================
		public void ClrCharaHaveItem( int flevel )
		{
			m_CharaIcons.ChangeFrame(flevel);
		}
	}
}
