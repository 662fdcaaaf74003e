/*
 * Runs a room scene through two layers: scene states (init, main, final) built by ChangeState, and
 * a finer step machine (eStep) for selecting, moving, buying, selling, storing and placing room
 * objects. Each frame, Update drains the command queue that the builder fills, passes queued
 * greetings to the UI, and then polls UpdateStep. ChangeStep sets up the UI, camera and builder
 * when a step is entered. Callbacks from the builder, UI windows, message boxes and server
 * responses move the machine on. InitializeUI passes m_PlayerID and the builder's manage ID to the
 * UI, so it relies on InitializeBuilder having run first. SetupUIOnRoomStart then picks the first
 * step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Cutscene;
using Galvitia;

namespace Star
{
    // メイン.
    public class RoomMain : GameStateMain
    {
        /// <summary>
        /// Scene-state IDs given to SetNextState and mapped to state objects in ChangeState. The
        /// final state ID comes from GameStateMain.
        /// </summary>
        public const int STATE_INIT = 0;    // 初期化.
        public const int STATE_MAIN = 1;    // メインステップ.


        /// <summary>
        /// 進行フェーズ.
        /// </summary>
        private enum eStep
        {
            /// <summary>
            /// Only Idle lets a plain object tap start Selecting, and only Idle makes IsIdleStep
            /// true. UpdateStep polls Selecting, ObjectInfo, MovePlaceSelect, BuyPlaceSelect,
            /// PutPlaceSelect, ObjList and ShopPrepareWait every frame. Every other step waits for
            /// a callback to leave it.
            /// </summary>
            Idle = 0,
            Selecting,            // オブジェクト選択状態（再配置待ち）
            ObjectInfo,            // オブジェクト情報表示
            MovePlaceSelect,    // 移動先選択中
            StoreConfirm,        // 片づけているかの確認（アイテムボックスに持っているかどうか）
            PutPlaceSelect,        // 設置場所選択中
            BuyPlaceSelect,        // 購入後の設置場所選択中
            BuyConfirm,            // オブジェクト購入確認
            BuyStoreConfirm,    // 片づけているかの確認（アイテムボックスに持っているかどうか）
            /// <summary>
            /// BuyPlaceRequest and BuyNumSelectRequest send the same ExecuteBuy call with m_ObjNum.
            /// They differ only in the response handler: the first also links the placed object to
            /// the new manage ID.
            /// </summary>
            BuyPlaceRequest,    // 購入リクエスト中
            BuyNumSelectRequest,// 数指定購入リクエスト中
            BuyCompleteConfirm, // 配置確認中
            ObjList,            // オブジェクトリスト
            /// <summary>
            /// Both bedding steps run the same setup in ChangeStep. OnSelectObject tells them
            /// apart: BeddingSelect swaps the bed at once, while BeddingSelectBuy goes on to
            /// BuyConfirm.
            /// </summary>
            BeddingSelect,        // ベッド選択
            BeddingSelectBuy,    // ベッド選択中（購入後）
            BeddingBuyConfirm,    // ベッド選択中（購入確認）
            SellConfirm,        // オブジェクト売却確認
            SellRequest,        // 売却リクエスト中
            SellCompleteConfirm,// 売却結果確認中
            Schedule,            // 自宅スケジュール
            StoreAllConfirm,    // 全て片づけて良いかの確認
            /// <summary>
            /// Transit only blocks input. The destination is left in m_NextSceneID, which is
            /// exposed through NextSceneID.
            /// </summary>
            Transit,            // シーン遷移中.

            /// <summary>
            /// Entered only from SetupUIOnRoomStart when a shop request parameter is waiting. Its
            /// ChangeStep case reads that parameter and clears it.
            /// </summary>
            ShopStart,          // ルームショップリストメニュー立ち上げ
            ShopPrepareWait     // ショップリスト受信待ち

        };

        /// <summary>
        /// あいさつデータ
        /// </summary>
        private class GreetData
        {
            /// <summary>
            /// One queued greeting. FlushCommand adds one for each action-popup command, and Update
            /// hands each to the UI once before clearing the list.
            /// </summary>
            public long m_CharaMngID;
            public Star.UI.Room.RoomGreet.eCategory m_Category;
            public GreetData(long charaMngID, Star.UI.Room.RoomGreet.eCategory category)
            {
                this.m_CharaMngID = charaMngID;
                this.m_Category = category;
            }
        };

        // 現在のフェーズ.
        private eStep m_Step = eStep.Idle;

        /// <summary>
        /// Start sets its move range. Every ChangeStep call first makes it uncontrollable, and only
        /// the steps that need camera movement turn control back on.
        /// </summary>
        [SerializeField]
        private RoomGameCamera m_GameCamera = null; //ルームゲームカメラ
        [SerializeField]
        private RoomBuilder m_Builder = null;   // ビルダー.
        /// <summary>
        /// Stays null until InitializeUI finds the menu. While it is null, Update skips greetings
        /// and step polling, and RefreshTutorialStep returns early.
        /// </summary>
        private Star.UI.Room.RoomUI m_UI = null;  // UI.
        private Star.UI.Room.RoomShopListUI m_ShopUI = null;  // UI.
        /// <summary>
        /// m_Category and m_ObjID describe the object being worked on. Object taps and the shop
        /// request parameter set them. Selecting, PutPlaceSelect, the buy steps, the sell step and
        /// the model swaps read them.
        /// </summary>
        private eRoomObjectCategory m_Category;        // 選択してるオブジェクトのカテゴリ
        private SceneDefine.eSceneID m_NextSceneID = SceneDefine.eSceneID.None;     // 終了後に遷移させたいシーンのID
        private int m_ObjID;    // 選択しているオブジェクトリソースID
        /// <summary>
        /// SwapBedding reads this to find the placement and then overwrites it with the manage ID
        /// of the bed placed in its spot.
        /// </summary>
        private long m_ObjManageID; // 選択しているオブジェクトの管理ID
        /// <summary>
        /// Set to 1 by OnConfirmBuyPlace before a purchase. The buy and sale requests read it as
        /// the quantity.
        /// </summary>
        private int m_ObjNum = 0;               // 選択しているオブジェクトの個数
        /// <summary>
        /// Created in Start. The builder pushes commands through OnComEvent, and FlushCommand
        /// empties it every frame.
        /// </summary>
        private RoomComManager m_ComEvent = null;       // 構造物へのコマンド
        private List<GreetData> m_GreetDataStackList = new List<GreetData>(); // あいさつデータ
        /// <summary>
        /// -1 means the player's own room. InitializeBuilder loads it from
        /// GlobalParam.RoomPlayerID, and RefreshTutorialStep does nothing unless it is -1.
        /// </summary>
        private long m_PlayerID = -1;   //!< プレイヤーID
        /// <summary>
        /// One instance is shared by the shop list UI (through Setup), the buy window, ExecuteBuy
        /// and GetShopObjList. Everything that buys therefore sees the same list state.
        /// </summary>
        private Star.UI.Room.RoomObjShopList m_RoomObjShopList = new Star.UI.Room.RoomObjShopList(); //!< オブジェクト検索用

        /// <summary>
        /// 待機ステップかどうか
        /// </summary>
        public bool IsIdleStep()
        {
            return this.m_Step == eStep.Idle;
        }

        public RoomBuilder Builder
        {
            get { return this.m_Builder; }
        }

        public Star.UI.Room.RoomUI RoomUI
        {
            get { return this.m_UI; }
        }

        public Star.UI.Room.RoomShopListUI ShopUI
        {
            get { return this.m_ShopUI; }
        }

        public SceneDefine.eSceneID NextSceneID
        {
            get { return this.m_NextSceneID; }
        }

        public long PlayerID
        {
            get { return this.m_PlayerID; }
            set { this.m_PlayerID = value; }
        }

        /// <summary>
        /// Rect takes x, y, width and height, so the camera range spans x from -5 to 5 and y from
        /// -4 to 4. The scene machine then starts at STATE_INIT.
        /// </summary>
        void Start()
        {
            this.m_GameCamera.SetMoveRange(new Rect(-5.0f, -4.0f, 10.0f, 8.0f));
            this.SetNextState(STATE_INIT);
            this.m_ComEvent = new RoomComManager(16);
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public override void Destroy()
        {
            // Tears down the UI and the builder after the base class, then starts unloading every
            // character resource. IsCompleteDestroy waits for that unload to finish.
            base.Destroy();
            this.RoomUI.Destroy();
            this.Builder.Destroy();

            GameSystem.Inst.CharaResMng.UnloadAll(false);
        }

        /// <summary>
        /// 破棄完了待ち
        /// </summary>
        /// <returns>完了したらtrue</returns>
        public override bool IsCompleteDestroy()
        {
            // Destruction reports done only after the character unload finishes and the base class
            // also reports done.
            if( !GameSystem.Inst.CharaResMng.IsCompleteUnloadAll() ){
                return false;
            }
            return base.IsCompleteDestroy();
        }


        #region ADV

        // ------------------------------------------------
        // チュートリアル
        // ------------------------------------------------

        /// <summary>
        /// チュートリアル再計算＆処理
        /// </summary>
        public void RefreshTutorialStep()
        {
            // Runs only in the player's own room and only once the UI exists. Each tips window
            // gets this method as its close callback, so closing a tip recalculates the step and
            // shows the next stage. Calling continues until the step reaches None.
            if( m_UI == null )
            {
                return;
            }
            if( this.m_PlayerID != -1 )
            {
                return;
            }
            // ショップリスト更新をおまかせ配置送りでタイミングを逃したので先打ちでリフレッシュ
            if( GameSystem.Inst.TutorialMng.GetRoomTutorialStep() == TutorialManager.eRoomTutorialStep.Buy )
            {
                m_RoomObjShopList.MarkRefresh();
            }

            GameSystem.Inst.TutorialMng.CalcRoomTutorialStep();

            // メッセージウインドウの矢印方向調整
            GameSystem.Inst.TutorialMessage.SetArrowDirection(UI.TutorialMessage.eArrowDirection.RightBottom);

            switch( GameSystem.Inst.TutorialMng.GetRoomTutorialStep() )
            {
                case TutorialManager.eRoomTutorialStep.FirstTips:        // 最初のメッセージ
                    GameSystem.Inst.TutorialMng.OpenTipsWindow(eTutorialTipsListDB.Room_001, RefreshTutorialStep);
                    break;
                case TutorialManager.eRoomTutorialStep.Buy:              // お金があったら購入
                    // During the purchase stage the global UI is locked, so only the room UI's
                    // tutorial path can be used. Reaching None unlocks it again.
                    GameSystem.Inst.GlobalUI.SetInteractable(false);
                    m_UI.RefreshTutorialStep();
                    break;
                case TutorialManager.eRoomTutorialStep.MoveTips:         // 移動方法案内
                    GameSystem.Inst.TutorialMng.OpenTipsWindow(eTutorialTipsListDB.Room_002, RefreshTutorialStep);
                    break;
                case TutorialManager.eRoomTutorialStep.EndTips:          // 終了メッセージ
                    GameSystem.Inst.TutorialMng.OpenTipsWindow(eTutorialTipsListDB.Room_003, RefreshTutorialStep);
                    break;
                case TutorialManager.eRoomTutorialStep.None:             // エピローグ
                    GameSystem.Inst.GlobalUI.SetInteractable(true);
                    break;
            }
        }

        #endregion

        protected override void Update()
        {
            // Commands are flushed before the greeting queue is read. Greetings queued by this
            // frame's commands are therefore sent in the same frame, and UpdateStep then sees any
            // step change that a command made.
            base.Update();

            this.FlushCommand();
            if (this.m_UI != null)
            {
                // リクエストしたあいさつを送る
                for (int i = 0; i < this.m_GreetDataStackList.Count; i++)
                {
                    Debug.Log("RequestGreet" + this.m_GreetDataStackList[i].m_CharaMngID + " Category=" + this.m_GreetDataStackList[i].m_Category);
                    this.m_UI.RequestGreet(this.m_GreetDataStackList[i].m_CharaMngID, this.m_GreetDataStackList[i].m_Category);
                }
                // Clearing after the loop sends each queued greeting exactly once. OpenGreet is
                // still called every frame, even when nothing was queued.
                this.m_GreetDataStackList.Clear();
                this.m_UI.OpenGreet();

                this.UpdateStep();
            }
        }

        // コマンド受信
        public void OnComEvent(IMainComCommand pcmd)
        {
            // Attached to the builder's OnEventSend in InitializeBuilder. It only queues the
            // command; FlushCommand handles it later in Update.
            this.m_ComEvent.PushComCommand(pcmd);
        }

        // コマンドのフラッシュ
        public void FlushCommand()
        {
            // The count is taken before the loop. Each command is sorted by its GetHashCode value,
            // values not listed are ignored, and Flush empties the queue afterwards.
            int max = this.m_ComEvent.GetComCommandNum();
            for (int i = 0; i < max; ++i)
            {
                IMainComCommand pcmd = this.m_ComEvent.GetComCommand(i);
                switch (pcmd.GetHashCode())
                {
                    // A UI command is dropped while the room UI is hidden. The character detail
                    // panel opens either in full with the manage ID or as a profile only with the
                    // character ID.
                    case 2:   // UI
                        if(this.m_UI.IsUIHide() == false)
                        {
                            RoomComUI pui = (RoomComUI)pcmd;
                            switch (pui.m_OpenUI)
                            {
                                case eRoomUICategory.CharaTouch:    // タッチUI
                                    SingletonMonoBehaviour<UI.CharaDetailPlayer>.Inst.Open(pui.m_ManageID, true);
                                    break;
                                case eRoomUICategory.CharaView:    // 外見だけ表示UI
                                    SingletonMonoBehaviour<UI.CharaDetailPlayer>.Inst.OpenProfileOnly(pui.m_CharaID);
                                    break;
                            }
                        }
                        break;
                    case 3:   // アクションポップアップ
                        // The popup's character and category are queued rather than sent here.
                        // Update forwards them to the UI after the flush.
                        RoomComActionPopup pAP = (RoomComActionPopup)pcmd;
                        GreetData pGreetData = new GreetData(pAP.m_CharaManageID, pAP.m_CategoryID);
                        this.m_GreetDataStackList.Add(pGreetData);
                        break;
                    case 5:
                        // A command with value 5 starts moving the builder's selected object, with
                        // the same setup as the Move button.
                        this.ChangeStep(eStep.MovePlaceSelect);
                        break;
                }
            }

            this.m_ComEvent.Flush();
        }

        /// <summary>
        /// 状態の変更
        /// </summary>
        public override GameStateBase ChangeState(int stateID)
        {
            // The switch reads m_NextStateID, which SetNextState sets, and not the stateID
            // argument. Any ID other than the three listed returns null.
            switch( m_NextStateID ){
                case STATE_INIT:    return new RoomState_Init(this);
                case STATE_MAIN:    return new RoomState_Main(this);
                case GameStateMain.STATE_FINAL:       return new CommonState_Final(this);
            }

            return null;
        }

        
        
        #region UIStep
        
        
        //==============================================================
        // UIStep
        //==============================================================
        
        /// <summary>
        /// 現在のステップの更新
        /// </summary>
        private void UpdateStep()
        {
            // 現在のフェーズごとの処理.
            switch( this.m_Step )
            {
                // In the window-driven steps below, the select window latches the last pressed
                // button. Each branch resets it after handling, so a press acts only once, and
                // None passes through untouched.
                case eStep.Idle:                    // 待機
                    break;
                case eStep.Selecting:               // オブジェクト選択状態（再配置待ち）
                    switch(this.m_UI.GetRoomObjSelectWindow().SelectButton)
                    {
                        case Star.UI.Room.RoomObjSelectWindow.eButton.None:
                            break;
                        // Info opens the info window for the builder's selected object. Move and
                        // PutAway enter the edit and store-confirm steps, and Buy opens the
                        // purchase window for m_Category and m_ObjID.
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Info:
                            this.ChangeStep(eStep.ObjectInfo);
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Move:
                            this.ChangeStep(eStep.MovePlaceSelect);
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.PutAway:
                            this.ChangeStep(eStep.StoreConfirm);
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Placement:
                            // The builder is asked to commit the object where it stands, and the
                            // room returns to Idle, which also cancels the selection.
                            this.m_Builder.RequestPlacement();
                            this.ChangeStep(eStep.Idle);
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Buy:
                            this.ChangeStep(eStep.BuyConfirm);
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Flip:
                            // Flip keeps the current step, so the player can keep editing after
                            // mirroring the object.
                            this.m_Builder.RequestFlip();
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Cancel:
                            this.m_Builder.RequestCancelEditMode();
                            this.ChangeStep(eStep.Idle);
                            break;
                    }
                    this.m_UI.GetRoomObjSelectWindow().ResetSelectButton();
                    break;
                case eStep.ObjectInfo:                // オブジェクト情報表示
                    // Leaves the info step only after the info window has finished its play-out
                    // animation.
                    if (this.m_UI.GetObjInfoWindow().IsDonePlayOut) {
                        this.ChangeStep(eStep.Idle);
                    }
                    break;
                case eStep.MovePlaceSelect:            // 移動先選択中
                    switch(this.m_UI.GetRoomObjSelectWindow().SelectButton)
                    {
                        case Star.UI.Room.RoomObjSelectWindow.eButton.None:
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Move:
                            // Move while already moving re-enters the same step. ChangeStep then
                            // runs RequestEditMode and reopens the edit window again.
                            this.ChangeStep(eStep.MovePlaceSelect);
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.PutAway:
                            this.ChangeStep(eStep.StoreConfirm);
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Placement:
                            this.m_Builder.RequestPlacement();
                            this.ChangeStep(eStep.Idle);
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Buy:
                            this.ChangeStep(eStep.BuyConfirm);
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Flip:
                            this.m_Builder.RequestFlip();
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Cancel:
                            this.m_Builder.RequestCancelEditMode();
                            this.ChangeStep(eStep.Idle);
                            break;
                    }
                    this.m_UI.GetRoomObjSelectWindow().ResetSelectButton();
                    break;
                case eStep.BuyPlaceSelect:            // 購入後の設置場所選択中
                    switch(this.m_UI.GetRoomObjSelectWindow().SelectButton)
                    {
                        case Star.UI.Room.RoomObjSelectWindow.eButton.None:
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Move:
                            this.ChangeStep(eStep.MovePlaceSelect);
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.PutAway:
                            this.ChangeStep(eStep.StoreConfirm);
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Placement:
                            this.m_Builder.RequestPlacement();
                            this.ChangeStep(eStep.Idle);
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Buy:
                            this.ChangeStep(eStep.BuyConfirm);
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Flip:
                            this.m_Builder.RequestFlip();
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Cancel:
                            this.m_Builder.RequestCancelEditMode();
                            // In the post-purchase placement step, Cancel drops the edit and
                            // reopens the shop through the UI callback. It does not change the
                            // step here.
                            this.m_UI.OnClickShopButtonCallBack();
                            break;
                    }
                    this.m_UI.GetRoomObjSelectWindow().ResetSelectButton();
                    break;
                case eStep.PutPlaceSelect:        // 設置場所選択中
                    switch(this.m_UI.GetRoomObjSelectWindow().SelectButton)
                    {
                        case Star.UI.Room.RoomObjSelectWindow.eButton.None:
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Move:
                            this.ChangeStep(eStep.MovePlaceSelect);
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.PutAway:
                            this.ChangeStep(eStep.StoreConfirm);
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Placement:
                            // Placement is refused unless free floor space is strictly larger than
                            // the object's footprint. For example, a 2×3 object needs more than 6
                            // free cells: 6 free shows the size-over message, and 7 free places
                            // it.
                            RoomObjectListDB_Param objParam = RoomObjectListUtil.GetObjectParam(this.m_Category, this.m_ObjID);
                            if (this.m_Builder.GetFloorFreeSpaceNum(this.m_Category) <= (objParam.m_SizeX * objParam.m_SizeY)) {
                                GameSystem.Inst.CmnMsgWindow.Open(UI.CommonMessageWindow.eType.OK, eText_MessageDB.RoomConfirmSizeOverTitle, eText_MessageDB.RoomConfirmSizeOver);
                            }else{
                                this.m_Builder.RequestPlacement();
                                this.ChangeStep(eStep.Idle);
                            }
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Buy:
                            this.ChangeStep(eStep.BuyConfirm);
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Flip:
                            this.m_Builder.RequestFlip();
                            break;
                        case Star.UI.Room.RoomObjSelectWindow.eButton.Cancel:
                            this.m_Builder.RequestCancelEditMode();
                            this.ChangeStep(eStep.Idle);
                            break;
                    }
                    this.m_UI.GetRoomObjSelectWindow().ResetSelectButton();
                    break;
                case eStep.ObjList:             // オブジェクトリスト
                    // Waits until the shop list menu has ended. Only a transit back to the room
                    // with a pending request parameter leads to buying or placing; any other
                    // transit returns to Idle.
                    if (this.m_ShopUI.IsMenuEnd())
                    {
                        if (this.m_ShopUI.Transit == Star.UI.Room.RoomShopListUI.eTransit.Room)
                        {
                            // 戻り値によるVM直接参照やめる
                            if( GameSystem.Inst.GlobalParam.RoomShopReqParam != null )
                            {
                                if( GameSystem.Inst.GlobalParam.RoomShopReqParam.m_IsBuy )
                                {
                                    this.m_Category = GameSystem.Inst.GlobalParam.RoomShopReqParam.m_Category;
                                    this.m_ObjID = GameSystem.Inst.GlobalParam.RoomShopReqParam.m_RoomObjID;
                                    // The parameter is cleared once read, so SetupUIOnRoomStart
                                    // and ShopStart will not process the same request again.
                                    GameSystem.Inst.GlobalParam.RoomShopReqParam = null;
                                    // Objects that IsPlacementCountObj rejects go straight to the
                                    // purchase window. The others first get a dummy placement in
                                    // BuyPlaceSelect so a position can be chosen before buying.
                                    if (!RoomUtility.IsPlacementCountObj(this.m_Category))
                                    {
                                        this.ChangeStep(eStep.BuyConfirm);
                                    }else{
                                        this.ChangeStep(eStep.BuyPlaceSelect);
                                    }
                                }else{
                                    // Not a purchase: an object the player already owns is being
                                    // put into the room.
                                    this.m_Category = GameSystem.Inst.GlobalParam.RoomShopReqParam.m_Category;
                                    this.m_ObjID = GameSystem.Inst.GlobalParam.RoomShopReqParam.m_RoomObjID;
                                    GameSystem.Inst.GlobalParam.RoomShopReqParam = null;
                                    // ベッド専用処理
                                    if( 
                                        this.m_Category == eRoomObjectCategory.Bedding
                                        && this.m_Builder.SelectingObj != null
                                        && this.m_Builder.SelectingObj.ObjCategory == eRoomObjectCategory.Bedding
                                    )
                                    {
                                        // Swap処理を通して終わってれば、処理してるベッド以外はすでに配置済み
                                        this.SwapBedding();
                                        // When a placed bed is selected, picking another bedding
                                        // replaces it in place, and the room returns to Idle.
                                        // Other categories go through ObjPlacement.
                                        this.m_Builder.RequestCancelSelectObject();
                                        this.ChangeStep(eStep.Idle);
                                    }else{
                                        this.ObjPlacement();
                                    }
                                }
                            }
                        }else{
                            this.ChangeStep(eStep.Idle);
                        }
                    }
                    break;
                case eStep.ShopPrepareWait:       //ルームショップリストメニュー立ち上げ
                    // Polled after ShopStart opened the shop list. When the list becomes
                    // available, the same buy branch as in ObjList is taken.
                    if( m_RoomObjShopList.IsAvailable )
                    {
                        if (!RoomUtility.IsPlacementCountObj(this.m_Category)) {
                            this.ChangeStep(eStep.BuyConfirm);
                        }else{
                            this.ChangeStep(eStep.BuyPlaceSelect);
                        }
                    }
                    break;

            }
        }
        
        /// <summary>
        /// ステップ変更
        /// </summary>
        private void ChangeStep(eStep step)
        {
            // m_Step is assigned before the per-step setup. A nested ChangeStep inside a case,
            // such as SellCompleteConfirm going to Idle or ShopStart going to ShopPrepareWait,
            // therefore leaves the nested step in place. Camera control and greetings start off
            // and are turned on only where a case does so.
            this.m_GameCamera.SetIsControllable(false);
            this.m_Step = step;
            this.m_UI.SetEnableGreet(false);

            switch(step){
                case eStep.Idle:            // 待機
                    // Idle restores greetings, input, object taps and camera control. It also
                    // cancels any builder selection and swaps the select window for the main
                    // window.
                    this.m_UI.SetEnableGreet(true);
                    this.m_UI.SetEnableInput(true);
                    this.m_UI.SetEnableObjInput(true);
                    this.m_GameCamera.SetIsControllable(true);
                    this.m_Builder.RequestCancelSelectObject();
                    this.m_UI.CloseSelectWindow();
                    this.m_UI.OpenMainWindow();
                    break;
                case eStep.Selecting:        // オブジェクト選択状態
                    this.m_UI.SetEnableInput(true);
                    this.m_UI.SetEnableObjInput(true);
                    this.m_GameCamera.SetIsControllable(true);
                    // Uses the stored category and ID, which OnSelectObject set from the tapped
                    // object.
                    this.m_UI.OpenSelectWindowInfo(this.m_Category, this.m_ObjID);
                    break;
                case eStep.ObjectInfo:         // オブジェクト情報表示
                    this.m_UI.SetEnableInput(true);
                    this.m_UI.SetEnableObjInput(false);
                    // The info window and the edit window below read the builder's current
                    // selection directly, not m_Category and m_ObjID.
                    this.m_UI.OpenObjInfoWindow(this.m_Builder.SelectingObj.ObjCategory, this.m_Builder.SelectingObj.ObjID);
                    break;
                case eStep.MovePlaceSelect:    // 移動先選択中
                    this.m_UI.SetEnableInput(true);
                    this.m_UI.SetEnableObjInput(true);
                    this.m_GameCamera.SetIsControllable(true);
                    this.m_Builder.RequestEditMode(false);
                    this.m_UI.OpenSelectWindowEdit(this.m_Builder.SelectingObj.ObjCategory, this.m_Builder.SelectingObj.ObjID);
                    break;
                case eStep.ObjList:         // オブジェクトリスト
                    this.m_UI.SetEnableInput(true);
                    this.m_UI.SetEnableObjInput(false);
                    break;
                case eStep.PutPlaceSelect:  // 設置場所選択中
                    this.m_UI.SetEnableInput(true);
                    this.m_UI.SetEnableObjInput(true);
                    this.m_GameCamera.SetIsControllable(true);
                    this.m_UI.OpenSelectWindowEdit(this.m_Category, this.m_ObjID);
                    break;
                case eStep.StoreConfirm:    // 片づけているかの確認（アイテムボックスに持っているかどうか）
                    this.m_UI.CloseSelectWindow();
                    this.m_UI.SetEnableInput(true);
                    this.m_UI.SetEnableObjInput(false);
                    // Closing the store confirmation calls OnClosedWindow_ConfirmPutAway, which
                    // checks the storage limit.
                    this.m_UI.OpenObjConfirmWindow2(this.m_Builder.SelectingObj.ObjCategory, this.m_Builder.SelectingObj.ObjID, Star.UI.Room.RoomObjConfirmWindow.eMode.Store, OnClosedWindow_ConfirmPutAway );
                    break;
                case eStep.BuyPlaceSelect:  // 設置場所選択中
                    this.m_UI.SetEnableInput(true);
                    this.m_UI.SetEnableObjInput(true);
                    this.m_GameCamera.SetIsControllable(true);
                    // The builder shows a dummy of the object being bought. The Placement button
                    // starts disabled and is enabled by OnSelectingObjectCanPlacement once the
                    // builder reports a valid spot.
                    this.m_Builder.RequestDummyPlacement( this.m_Category, this.m_ObjID );
                    this.m_UI.OpenSelectWindowBuy( this.m_Category, this.m_ObjID );
                    this.m_UI.SetEnablePlacementButton( false );
                    this.m_UI.SetEnableObjInput( true );
                    break;
                case eStep.BuyConfirm:      // オブジェクト購入確認
                    this.m_UI.CloseSelectWindow();
                    this.m_UI.SetEnableInput(true);
                    this.m_UI.SetEnableObjInput(false);
                    // The buy window uses the shared shop list. OnConfirmBuyPlace handles its Yes
                    // or No.
                    this.m_UI.OpenObjBuyWindow(this.m_RoomObjShopList, this.m_Category, this.m_ObjID, OnConfirmBuyPlace );
                    break;
                case eStep.BuyPlaceRequest:  // リクエスト中
                    this.m_UI.SetEnableInput(false);
                    this.m_UI.SetEnableObjInput(false);
                    // The connecting icon opened here is closed in BuyCompleteConfirm when the
                    // purchase succeeds.
                    GameSystem.Inst.ConnectingIcon.Open();
                    this.m_RoomObjShopList.ExecuteBuy(this.m_Category, this.m_ObjID, this.m_ObjNum, OnResponseBuyPlaceRoomObject);
                    break;
                case eStep.BuyNumSelectRequest:     // 個数指定購入リクエスト中
                    this.m_UI.SetEnableInput(false);
                    this.m_UI.SetEnableObjInput(false);
                    GameSystem.Inst.ConnectingIcon.Open();
                    this.m_RoomObjShopList.ExecuteBuy(this.m_Category, this.m_ObjID, this.m_ObjNum, OnResponseBuyNumSelectRoomObject);
                    break;
                case eStep.BuyCompleteConfirm: // 配置確認中
                    GameSystem.Inst.ConnectingIcon.Close();
                    this.m_UI.SetEnableInput(true);
                    this.m_UI.SetEnableObjInput(false);
                    // Wall, floor and background purchases are applied as model swaps with fsetup
                    // true. Every other category is committed where its dummy was placed.
                    switch(this.m_Category)
                    {
                        case eRoomObjectCategory.Wall:  this.SwapWallModel(true);break;
                        case eRoomObjectCategory.Floor:  this.SwapFloorModel(true);break;
                        case eRoomObjectCategory.Background:  this.SwapBackground(true);break;
                        default: this.m_Builder.RequestPlacement();break;
                    }
                    GameSystem.Inst.SoundMng.PlaySE( eSoundSeListDB.SYS_PURCHASE );
                    // The result window calls OnResultBuy when closed. The builder's selection is
                    // cancelled straight after the window opens.
                    this.m_UI.OpenObjConfirmWindow(this.m_Category, this.m_ObjID, Star.UI.Room.RoomObjConfirmWindow.eMode.BuyAndPlacement, OnResultBuy);
                    this.m_Builder.RequestCancelSelectObject();
                    break;
                case eStep.BeddingSelect:    // ベッド選択中
                    this.m_UI.SetEnableInput(true);
                    this.m_UI.SetEnableObjInput(true);
                    this.m_GameCamera.SetIsControllable(true);
                    // Asks the builder to let the player pick a placed bed. OnSelectObject with
                    // ftype set handles the pick.
                    RoomComSelectFloorObj pEvent = new RoomComSelectFloorObj(RoomObjectCategory.Bed, true);
                    this.m_Builder.RequestEvent(pEvent);
                    this.m_UI.OpenObjSelectGroup();
                    break;
                case eStep.BeddingSelectBuy:    // ベッド選択中（購入後）
                    this.m_UI.SetEnableInput(true);
                    this.m_UI.SetEnableObjInput(true);
                    this.m_GameCamera.SetIsControllable(true);
                    RoomComSelectFloorObj pEvent2 = new RoomComSelectFloorObj(RoomObjectCategory.Bed, true);
                    this.m_Builder.RequestEvent(pEvent2);
                    this.m_UI.OpenObjSelectGroup();
                    break;
                case eStep.SellRequest:        // 売却リクエスト中
                    this.m_UI.SetEnableInput(false);
                    this.m_UI.SetEnableObjInput(false);
                    GameSystem.Inst.ConnectingIcon.Open();
                    // Sells m_ObjNum of the current object. OnResponse_Sale decides the next step.
                    this.Request_Sale(this.m_Category, this.m_ObjID, this.m_ObjNum, OnResponse_Sale);
                    break;
                case eStep.SellCompleteConfirm:       // 売却結果確認中
                    GameSystem.Inst.ConnectingIcon.Close();
                    this.m_UI.SetEnableInput(false);
                    this.m_UI.SetEnableObjInput(false);
                    GameSystem.Inst.SoundMng.PlaySE( eSoundSeListDB.SYS_SELL );
                    // The success message opens, and the step goes straight back to Idle without
                    // waiting for the message to close.
                    GameSystem.Inst.CmnMsgWindow.Open(UI.CommonMessageWindow.eType.OK, "アイテムの売却", "売却しました");
                    this.ChangeStep(eStep.Idle);
                    break;
                case eStep.Schedule:       // スケジュール
                    this.m_UI.SetEnableInput(true);
                    this.m_UI.SetEnableObjInput(false);
                    this.m_GameCamera.SetIsControllable(false);
                    UserTownData pTownData = GameSystem.Inst.UserDataMng.UserTownData;
                    // The schedule window gets the manage IDs of the characters in the room.
                    // OnCloseSchedule returns to Idle.
                    this.m_UI.OpenScheduleWindow(0, GameSystem.Inst.UserDataMng.UserFieldChara.GetRoomInCharaManageID());
                    break;
                case eStep.StoreAllConfirm:
                    this.m_UI.SetEnableInput(false);
                    this.m_UI.SetEnableObjInput(false);
                    // The Yes/No answer arrives in OnConfirmStoreAll.
                    GameSystem.Inst.CmnMsgWindow.Open(UI.CommonMessageWindow.eType.YES_NO, eText_MessageDB.RoomConfirmStoreAllTitle, eText_MessageDB.RoomConfirmStoreAll, this.OnConfirmStoreAll);
                    break;
                case eStep.Transit:
                    this.m_UI.SetEnableInput(false);
                    this.m_UI.SetEnableObjInput(false);
                    break;
                case eStep.ShopStart:         //ルームショップリストメニュー立ち上げ
                    // 戻り値によるVM直接参照やめる
                    if( GameSystem.Inst.GlobalParam.RoomShopReqParam.m_IsBuy )
                    {
                        this.m_Category = GameSystem.Inst.GlobalParam.RoomShopReqParam.m_Category;
                        this.m_ObjID = GameSystem.Inst.GlobalParam.RoomShopReqParam.m_RoomObjID;
                        GameSystem.Inst.GlobalParam.RoomShopReqParam = null;
                        this.m_RoomObjShopList.Open();
                        this.ChangeStep(eStep.ShopPrepareWait);
                    }else{
                        this.m_Category = GameSystem.Inst.GlobalParam.RoomShopReqParam.m_Category;
                        this.m_ObjID = GameSystem.Inst.GlobalParam.RoomShopReqParam.m_RoomObjID;
                        GameSystem.Inst.GlobalParam.RoomShopReqParam = null;
                        this.ObjPlacement();
                    }
                    break;
            }
        }

        /// <summary>
        /// オブジェクトを配置する
        /// </summary>
        private void ObjPlacement()
        {
            // Wall, floor and background are swapped at once with fsetup false, and the room
            // returns to Idle. Other categories are handed to the builder as a new object to
            // position in PutPlaceSelect.
            switch (this.m_Category)
            {
                case eRoomObjectCategory.Wall: this.SwapWallModel(false); this.ChangeStep(eStep.Idle); break;
                case eRoomObjectCategory.Floor: this.SwapFloorModel(false); this.ChangeStep(eStep.Idle); break;
                case eRoomObjectCategory.Background: this.SwapBackground(false); this.ChangeStep(eStep.Idle); break;
                default:
                    this.m_Builder.RequestObjectToPlacement(this.m_Category, this.m_ObjID);
                    this.ChangeStep(eStep.PutPlaceSelect);
                    break;
            }
        }

        #endregion


        /// <summary>
        /// ビルダーの初期化
        /// </summary>
        public void InitializeBuilder()
        {
            // 訪ねる部屋の持ち主 (-1は自分の部屋). 読んだら戻し、次に入る部屋は自分の部屋. ビルダーは初期化でオーナーのPlayerIDを読む
            this.m_PlayerID = GameSystem.Inst.GlobalParam.RoomPlayerID;
            GameSystem.Inst.GlobalParam.RoomPlayerID = -1;
            // The owner is set before Initialize. The handlers are attached after it, so they
            // receive only events the builder raises from then on.
            this.m_Builder.SetOwner(this);
            this.m_Builder.Initialize();
            this.m_Builder.OnEventSend += this.OnComEvent;
            this.m_Builder.OnSelectObject += this.OnSelectObject;
            this.m_Builder.OnUnSelectObject += this.OnUnSelectObject;
            this.m_Builder.OnSelectingObjectCanPlacement += this.OnSelectingObjectCanPlacement;
            this.m_Builder.OnSelectingObjectCanNotPlacement += this.OnSelectingObjectCanNotPlacement;
            this.m_Builder.OnObjectDragStart += this.OnObjectDragStart;
            this.m_Builder.OnObjectDragEnd += this.OnObjectDragEnd;
        }

        // ------------------------------------------------
        // ビルダーからの通知
        // ------------------------------------------------

        // オブジェクトが選択された
        public void OnSelectObject(IRoomObjectControll roomObj, bool ftype)
        {
            // Any selection ends UI hiding first. With ftype set, only bedding is handled, and
            // what happens depends on the step. Without ftype, only Idle reacts: the message board
            // opens the mission window, and any other object becomes the current selection.
            this.m_UI.EndUIHide();
            if (ftype)
            {
                if (roomObj.ObjCategory == eRoomObjectCategory.Bedding)
                {
                    switch (this.m_Step)
                    {
                        case eStep.Idle:
                            this.m_ObjManageID = roomObj.ManageID;
                            this.ChangeStep(eStep.ObjList);
                            // Tapping a placed bed while idle opens the shop list in owned-bedding
                            // mode. Its result is read by the ObjList branch of UpdateStep.
                            this.m_ShopUI.SetMode(Star.UI.Room.RoomObjListWindow.eMode.HaveBedding);
                            this.m_ShopUI.PlayIn();
                            break;
                        case eStep.BeddingSelect:
                            this.m_UI.CloseObjSelectGroup();
                            this.m_UI.OpenMainWindow();
                            this.m_ObjManageID = roomObj.ManageID;
                            this.SwapBedding();
                            this.m_Builder.RequestCancelSelectObject();
                            // The step is set directly instead of through ChangeStep. None of
                            // Idle's setup runs, so the main window is reopened by hand above, and
                            // input and camera stay as BeddingSelect left them.
                            this.m_Step = eStep.Idle;
                            break;
                        case eStep.BeddingSelectBuy:
                            this.m_ObjManageID = roomObj.ManageID;
                            // The bed to be replaced is remembered, and the purchase window opens
                            // for it.
                            this.ChangeStep(eStep.BuyConfirm);
                            break;
                    }
                }
            }
            else if (this.m_Step == eStep.Idle)
            {
                if (roomObj.ObjCategory == eRoomObjectCategory.Msgboard)
                {
                    this.m_UI.OpenSelectWindowMission();
                }
                else
                {
                    this.m_Category = roomObj.ObjCategory;
                    this.m_ObjManageID = roomObj.ManageID;
                    this.m_ObjID = roomObj.ObjID;
                    this.ChangeStep(eStep.Selecting);
                }
            }
        }

        // オブジェクトの選択が解除された
        public void OnUnSelectObject()
        {
            // Losing the selection ends only the four steps that depend on a selected object.
            // Other steps ignore it.
            if (this.m_Step == eStep.Selecting || this.m_Step == eStep.MovePlaceSelect || this.m_Step == eStep.PutPlaceSelect || this.m_Step == eStep.BuyPlaceSelect)
            {
                this.ChangeStep(eStep.Idle);
            }
        }

        // 選択中のオブジェクトが配置可能
        public void OnSelectingObjectCanPlacement()
        {
            // The builder reports whether the selected object's current spot is valid, and the
            // Placement button follows that.
            this.m_UI.SetEnablePlacementButton(true);
        }

        // 選択中のオブジェクトが配置不可
        public void OnSelectingObjectCanNotPlacement()
        {
            this.m_UI.SetEnablePlacementButton(false);
        }

        // オブジェクトのドラッグ開始
        public void OnObjectDragStart()
        {
            // The camera is frozen while an object is dragged so the drag does not also pan the
            // view.
            this.m_GameCamera.SetIsControllable(false);
        }

        // オブジェクトのドラッグ終了
        public void OnObjectDragEnd()
        {
            this.m_GameCamera.SetIsControllable(true);
        }

        /// <summary>
        /// UIの初期化
        /// </summary>
        public bool InitializeUI()
        {
            // Returns false if either the room UI or the shop list UI cannot be found, before
            // anything is wired.
            this.m_UI = UIUtility.GetMenuComponent<Star.UI.Room.RoomUI>(SceneDefine.CHILD_SCENE_INFOS[SceneDefine.eChildSceneID.RoomUI].m_SceneName);
            if (this.m_UI == null) {
                return false;
            }
            this.m_ShopUI = UIUtility.GetMenuComponent<Star.UI.Room.RoomShopListUI>(SceneDefine.CHILD_SCENE_INFOS[SceneDefine.eChildSceneID.RoomShopListUI].m_SceneName);
            if (this.m_ShopUI == null) {
                return false;
            }
            // The room UI gets this controller, the shop UI and the owner ID. The shop UI gets the
            // shared shop list.
            this.m_UI.Setup( this, m_ShopUI, this.m_PlayerID );
            this.m_ShopUI.Setup( this.m_RoomObjShopList );
            // The town button leads to OnClickBackButton, which changes scene to Town.
            this.m_UI.OnClickTownButton += this.OnClickBackButton;
            this.m_UI.OnClickBackButton_Selecting += this.OnClickBackButton_Selecting;
            this.m_UI.OnClickPlaceCancelButton += this.OnClickPlaceCancel;
            this.m_UI.OnCloseGreet += this.OnCloseGreet;
            this.m_UI.OnCancelSelectBed += this.OnCancelSelectBed;
            this.m_UI.OnDecideLiveCharas += this.OnDecideLiveChara;
            this.m_UI.OnClickScheduleButton += this.OnClickScheduleButton;
            this.m_UI.OnClosedScheduleWindow += this.OnCloseSchedule;
            this.m_UI.OnClickStoreAllButton += this.OnClickStoreAll;
            this.m_UI.OnClickRoomChangeButton += this.OnClickRoomChangeCallBack;
            this.m_UI.OnClickFriendRoomButton += this.OnClickFriendRoomCallBack;
            this.m_UI.OnOpenObjList += this.OnOpenObjListCallBack;
            // Input stays off until a step enables it through ChangeStep.
            this.m_UI.SetEnableInput(false);
            this.m_UI.PlayIn();
            // The scene info shows Room when the player has no sub room. Otherwise it shows
            // RoomMain when the builder's room has FloorID 1, and RoomSub for any other floor.
            if( !UserRoomUtil.IsHaveSubRoom( GameSystem.Inst.UserDataMng.UserData.ID ) )
            {
                GameSystem.Inst.GlobalUI.SetSceneInfo(UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Home, eSceneInfo.Room);
            }else
            {
                if( UserRoomUtil.GetManageIDToUserRoomData( this.m_Builder.GetManageID() ).FloorID == 1 )
                {
                    GameSystem.Inst.GlobalUI.SetSceneInfo(UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Home, eSceneInfo.RoomMain);
                }else{
                    GameSystem.Inst.GlobalUI.SetSceneInfo(UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Home, eSceneInfo.RoomSub);
                }
            }

            return true;
        }

        /// <summary>
        /// 開始時のUI立ち上げ
        /// </summary>
        public void SetupUIOnRoomStart()
        {
            // ショップリストメニューから復帰の場合
            if( GameSystem.Inst.GlobalParam.RoomShopReqParam != null )
            {
                // A pending shop request means the scene was reloaded from the shop list, so the
                // request is resumed through ShopStart.
                this.ChangeStep(eStep.ShopStart);
            }else{
                this.ChangeStep(eStep.Idle);
            }
        }

        // ------------------------------------------------
        // オブジェクトリスト
        // ------------------------------------------------

        // オブジェクトリストを開いた
        public void OnOpenObjListCallBack()
        {
            this.ChangeStep(eStep.ObjList);
        }


        // ------------------------------------------------
        // 片づける
        // ------------------------------------------------

        /// <summary>
        /// 片づけているかの確認がNOかYESで閉じた
        /// </summary>
        private void OnClosedWindow_ConfirmPutAway()
        {
            // Camera control returns whatever the answer. Footer button 0 stores the object only
            // while the stored count is under RoomObjectLimit. For example, with a limit of 100, a
            // count of 99 is stored and a count of 100 shows the over-limit message. Refusing or
            // declining returns to Selecting.
            this.m_GameCamera.SetIsControllable(true);
            // OKを押したら、置かれているオブジェクトを片づける
            if (this.m_UI.GetObjConfirmWindow().LastPressedFooterButtonID == 0)
            {
                if (UserRoomUtil.GetUserRoomObjRemainNum() < GameSystem.Inst.UserDataMng.UserData.RoomObjectLimit)
                {
                    this.m_Builder.RequestPutAway();
                    this.m_Builder.RequestCancelSelectObject();
                    this.ChangeStep(eStep.Idle);
                }
                else {
                    GameSystem.Inst.CmnMsgWindow.Open(UI.CommonMessageWindow.eType.OK, eText_MessageDB.RoomConfirmStoreOverTitle, eText_MessageDB.RoomConfirmStoreOver, this.OnConfirmStoreAll);
                    this.ChangeStep(eStep.Selecting);
                }
            }else{
                this.ChangeStep( eStep.Selecting );
            }
        }


        // ------------------------------------------------
        // 配置場所確定
        // ------------------------------------------------

        // 配置場所決定
        public void OnConfirmBuyPlace()
        {
            // On Yes, the same strict free-space test as PutPlaceSelect runs before the purchase
            // is sent. No cancels the edit and the selection and reopens the shop.
            if (this.m_UI.GetObjBuyWindow().SelectButton == Star.UI.Room.RoomObjBuyWindow.eButton.Yes) {
                RoomObjectListDB_Param objParam = RoomObjectListUtil.GetObjectParam(this.m_Category, this.m_ObjID);
                if (this.m_Builder.GetFloorFreeSpaceNum(this.m_Category) <= (objParam.m_SizeX * objParam.m_SizeY) ){
                    GameSystem.Inst.CmnMsgWindow.Open(UI.CommonMessageWindow.eType.OK, eText_MessageDB.RoomConfirmSizeOverTitle, eText_MessageDB.RoomConfirmSizeOver, this.OnConfirmSizeOver);
                }else{
                    this.m_ObjNum = 1;        // 購入数指定はないので1
                    this.ChangeStep( eStep.BuyPlaceRequest );
                }
            }else{
                this.m_Builder.RequestCancelEditMode();
                this.m_Builder.RequestCancelSelectObject();
                this.m_UI.OnClickShopButtonCallBack();
            }
        }

        /// <summary>
        /// The button value is ignored. A size-over refusal always ends with the same cleanup as
        /// declining the purchase.
        /// </summary>
        private void OnConfirmSizeOver(int btn)
        {
            this.m_Builder.RequestCancelEditMode();
            this.m_Builder.RequestCancelSelectObject();
            this.m_UI.OnClickShopButtonCallBack();
        }

        /// <summary>
        /// 配置場所決定後のレスポンス
        /// </summary>
        /// <param name="mngObjID">管理者ID( -1の場合はリクエスト失敗)</param>
        private void OnResponseBuyPlaceRoomObject(long mngObjID)
        {
            // -1 marks a failed purchase and returns to Idle. Otherwise the dummy object the
            // builder placed is bound to the new manage ID before the completion step commits it.
            if( mngObjID != -1 )
            {
                this.m_Builder.LinkPlaceObjectToManageID(mngObjID);
                this.ChangeStep(eStep.BuyCompleteConfirm);
            }else
            {
                this.ChangeStep(eStep.Idle);
            }
        }

        /// <summary>
        /// 配置場所決定後のレスポンス（家具用）
        /// </summary>
        /// <param name="mngObjID">管理者ID( -1の場合はリクエスト失敗)</param>
        private void OnResponseBuyNumSelectRoomObject(long mngObjID)
        {
            // Same outcome handling as the placement response, but nothing is linked to a placed
            // object.
            if( mngObjID != -1 )
            {
                this.ChangeStep(eStep.BuyCompleteConfirm);
            }else
            {
                this.ChangeStep(eStep.Idle);
            }
        }



        /// <summary>
        /// 購入確認完了
        /// </summary>
        public void OnResultBuy()
        {
            // During the room tutorial, the tutorial advances and the room returns to Idle.
            // Otherwise, footer button 0 goes back to the shop. Any other button re-enters
            // BuyPlaceSelect, which puts a new dummy of the same object.
            if( GameSystem.Inst.TutorialMng.IsRoomTutorial() ){
                this.RefreshTutorialStep();
                this.ChangeStep(eStep.Idle);
            }
            else
            {
                if (this.m_UI.GetObjConfirmWindow().LastPressedFooterButtonID == 0)
                {
                    this.m_UI.OnClickShopButtonCallBack();
                }
                else
                {
                    this.ChangeStep( eStep.BuyPlaceSelect );
                }
            }
        }

        // ------------------------------------------------
        // ベッド
        // ------------------------------------------------

        // ベッド配置キャンセル
        private void OnCancelSelectBed()
        {
            this.ChangeStep(eStep.Idle);
        }

        // ベッドを置き換える
        private void SwapBedding()
        {
            // Changes the user data first, then the display. The first placement found in the
            // player's room list whose manage ID matches m_ObjManageID is rewritten. If no room
            // list or no match is found, the data is left alone, but the model change is still
            // requested.
            Debug.Log("SwapBedding Category=" + this.m_Category + " m_ObjID=" + this.m_ObjID + " SelectingObj" + this.m_Builder.SelectingObj);

            // ユーザーデータを入れ替える
            UserRoomObjectData pData = GameSystem.Inst.UserDataMng.GetUserRoomObjData( this.m_Category, this.m_ObjID );
            UserRoomListData pAllRoomList = GameSystem.Inst.UserDataMng.UserRoomListData;
            UserRoomListData.PlayerFloorState pRoomList = pAllRoomList.GetPlayerRoomList( GameSystem.Inst.UserDataMng.UserData.ID );
            if( pRoomList != null )
            {
                int num = pRoomList.GetRoomNum();
                for( int i = 0; i < num ; i++ )
                {
                    UserRoomData.PlacementData pPlace = pRoomList.GetRoomData(i).GetPlacementManageID(this.m_ObjManageID);
                    if( pPlace != null )
                    {
                        // 置き換えられるオブジェクトに管理IDを返す
                        UserRoomObjectData pRetData = UserRoomUtil.GetManageIDToUserRoomObjData(pPlace.m_ManageID);
                        if( pRetData != null )
                        {
                            // The manage ID being replaced is handed back to its object data as
                            // free, so that object can be placed again later.
                            pRetData.SetFreeLinkMngID(pPlace.m_ManageID);
                        }

                        pPlace.m_ObjectID = pData.ResourceID;
                        // The slot takes the new bed's resource ID and one of its free manage IDs.
                        // m_ObjManageID follows so the model change uses the same ID.
                        pPlace.m_ManageID = pData.GetFreeLinkMngID(true);
                        this.m_ObjManageID = pPlace.m_ManageID;
                        // Only the first matching placement is rewritten.
                        break;
                    }
                }
            }

            // 表示を入れ替え
            RoomComModelChange pEvent = new RoomComModelChange();
            // The selected object is put into the event before the selection is cancelled, and the
            // builder then receives the event.
            pEvent.SetUpChangeModel(this.m_Builder.SelectingObj, this.m_ObjManageID, this.m_ObjID);
            this.m_Builder.RequestCancelSelectObject();
            this.m_Builder.RequestEvent(pEvent);
        }

        // ------------------------------------------------
        // 壁紙
        // ------------------------------------------------
        
        private void SwapBackground(bool fsetup)
        {
            // fsetup is true when called from BuyCompleteConfirm and false when called from
            // ObjPlacement. The floor and wall swaps below follow the same pattern.
            RoomComBGChange pEvent = new RoomComBGChange(this.m_ObjID, fsetup);
            this.m_Builder.RequestEvent(pEvent);
        }

        // ------------------------------------------------
        // 床変更
        // ------------------------------------------------
        private void SwapFloorModel(bool fsetup)
        {
            RoomComFloorChange pEvent = new RoomComFloorChange(this.m_ObjID, fsetup);
            this.m_Builder.RequestEvent(pEvent);
        }

        // ------------------------------------------------
        // 壁変更
        // ------------------------------------------------
        private void SwapWallModel(bool fsetup)
        {
            RoomComWallChange pEvent = new RoomComWallChange(this.m_ObjID, fsetup);
            this.m_Builder.RequestEvent(pEvent);
        }




        // ------------------------------------------------
        // 押したボタンに対応する処理を呼び出している
        // ------------------------------------------------

        // ADVウインドウが閉じた時（ADVと本編の切り替え処理）
        private void OnClosedADVWindow(int advID)
        {
            // Input is blocked, and the ADV scene is set as the destination before entering
            // Transit.
            this.m_UI.SetEnableInput(false);
            this.m_NextSceneID = SceneDefine.eSceneID.ADV;
            this.ChangeStep(eStep.Transit);
        }


        private void OnClickBackButton()
        {
            // The town button only sets the destination and enters Transit.
            this.m_NextSceneID = SceneDefine.eSceneID.Town;
            this.ChangeStep(eStep.Transit);
        }

        private void OnClickHomeButton()
        {
            this.m_UI.SetEnableInput(false);
            // Same as the back button, but GlobalParam.IsHomeModeStart is raised first for the
            // Town scene to read.
            GameSystem.Inst.GlobalParam.IsHomeModeStart = true;
            this.m_NextSceneID = SceneDefine.eSceneID.Town;
            this.ChangeStep(eStep.Transit);
        }

        // 移動先選択モードは左上のボタンで、選択状態に戻る＝保存はしない
        private void OnClickBackButton_Selecting()
        {
            // As the select window's Cancel: a move is undone and the room goes back to Idle.
            this.m_Builder.RequestCancelEditMode();
            this.ChangeStep(eStep.Idle);
        }

        // 設置中の戻る: 出していた物を下げる (一覧はUIが開き直す)
        private void OnClickPlaceCancel()
        {
            // Only the builder's edit is cancelled. The step is left as it is, and the list is
            // reopened by the UI.
            this.m_Builder.RequestCancelEditMode();
        }

        /// <summary>戻るボタン: 選択・移動・設置の間はそのステップの戻りへ. 受けたらtrue</summary>
        public bool OnClickBackButtonInStep()
        {
            // Forwards the back press to the matching UI callback for the selection, move,
            // store-placement and shop-placement steps, and returns true. Any other step returns
            // false so the caller can handle it.
            switch (this.m_Step)
            {
                case eStep.Selecting:
                case eStep.MovePlaceSelect: this.m_UI.OnClickBackButtonCallBack_Selecting(); return true;
                case eStep.PutPlaceSelect: this.m_UI.OnClickBackButtonCallBack_StoreEdit(); return true;
                case eStep.BuyPlaceSelect: this.m_UI.OnClickBackButtonCallBack_ShopEdit(); return true;
            }
            return false;
        }

        // ルームに遊びに来たキャラの「挨拶を見る」ボタンが閉じられた
        private void OnCloseGreet()
        {
        }

        // スケジュールボタンが押された
        private void OnClickScheduleButton()
        {
            this.ChangeStep(eStep.Schedule);
        }

        /// <summary>
        /// A null ID array is ignored. Otherwise the IDs are turned into setup data, and the
        /// builder refreshes the room's characters.
        /// </summary>
        private void OnDecideLiveChara(long[] charaMngIDs)
        {
            if( charaMngIDs != null )
            {
                UserFieldCharaData.UpFieldCharaData[] upFieldData = UserFieldCharaData.CreateSetUpData(charaMngIDs);
                this.m_Builder.RefreshChara( upFieldData );
            }
        }

        // スケジュール編集確定
        private void OnCloseSchedule()
        {
            this.m_GameCamera.SetIsControllable(true);
            this.ChangeStep(eStep.Idle);
        }


        // 全て片づける
        private void OnClickStoreAll()
        {
            this.ChangeStep(eStep.StoreAllConfirm);
        }

        // 全て片づける決定
        private void OnConfirmStoreAll(int select)
        {
            // Button 0 is Yes. If the stored count has reached RoomObjectLimit, nothing is stored.
            // Otherwise a partial-failure notice appears when the placed count exceeds the free
            // room: with a limit of 100 and 95 stored, placing 8 is more than 5, so the notice
            // shows, but RequestPutAll still runs. Every path ends in Idle.
            if (select == 0)
            {
                if( GameSystem.Inst.UserDataMng.UserData.RoomObjectLimit <= UserRoomUtil.GetUserRoomObjRemainNum() )
                {
                    GameSystem.Inst.CmnMsgWindow.Open(UI.CommonMessageWindow.eType.OK, eText_MessageDB.RoomConfirmStoreAllTitle, eText_MessageDB.RoomConfirmStoreAllFailedAll);
                }else
                {
                    if( UserRoomUtil.GetUserRoomObjPlacementNum() > (GameSystem.Inst.UserDataMng.UserData.RoomObjectLimit - UserRoomUtil.GetUserRoomObjRemainNum()) )
                    {
                        GameSystem.Inst.CmnMsgWindow.Open(UI.CommonMessageWindow.eType.OK, eText_MessageDB.RoomConfirmStoreAllTitle, eText_MessageDB.RoomConfirmStoreAllFailed);
                    }
                    this.ExecuteStoreAll();
                }
                this.ChangeStep(eStep.Idle);
            }
            else{
                this.ChangeStep(eStep.Idle);
            }
        }

        // 全て片づける処理をビルダーに渡す
        public void ExecuteStoreAll()
        {
            // The builder removes every placed object in one request.
            this.m_Builder.RequestPutAll();
        }

        // 持ち家へ
        private void OnClickRoomChangeCallBack()
        {
            // The message names the other room: FloorID 1 asks about the sub room, and any other
            // floor asks about the main room. OnConfirmRoomChange gets the answer.
            if( UserRoomUtil.GetManageIDToUserRoomData(this.m_Builder.GetManageID()).FloorID == 1 )
            {
                GameSystem.Inst.CmnMsgWindow.Open(UI.CommonMessageWindow.eType.YES_NO, eText_MessageDB.RoomConfirmRoomChangeTitle, eText_MessageDB.RoomConfirmRoomChangeSub, OnConfirmRoomChange);
            }else
            {
                GameSystem.Inst.CmnMsgWindow.Open(UI.CommonMessageWindow.eType.YES_NO, eText_MessageDB.RoomConfirmRoomChangeTitle, eText_MessageDB.RoomConfirmRoomChangeMain, OnConfirmRoomChange);
            }
        }
        
        // フレンドへ
        private void OnClickFriendRoomCallBack()
        {
            // A friend's room is loaded through the same Room scene reload, with no confirmation.
            this.ExecuteRoomChange();
        }

        private void OnConfirmRoomChange(int btn)
        {
            if( btn == 0 )
            {
                // The scene changes only when SetRoomChange returns true; on false the step is
                // left as it was. The server is told the new active room, which the reload asks for.
                if( UserRoomUtil.SetRoomChange( GameSystem.Inst.UserDataMng.UserData.ID ) )
                {
                    new RoomComListSetUp().DefaultListUp();
                    this.ExecuteRoomChange();
                }
            }
        }

        // ルーム切り替えの実行
        private void ExecuteRoomChange()
        {
            // Both m_NextSceneID and NextTransitSceneID are set to Room, so the scene reloads
            // itself. The UI plays out before input is blocked by Transit.
            this.m_NextSceneID = SceneDefine.eSceneID.Room;
            this.NextTransitSceneID = SceneDefine.eSceneID.Room;
            this.RoomUI.PlayOut();
            this.ChangeStep(eStep.Transit);
        }




        // ------------------------------------------------
        // API関連
        // ------------------------------------------------
        public Star.UI.Room.RoomObjShopList GetShopObjList()
        {
            return this.m_RoomObjShopList;
        }

        // サーバーに売却リクエスト送信
        public void Request_Sale(eRoomObjectCategory category, int objID, int objNum, Galvitia.MeigewwwParam.Callback callback)
        {
            // Builds the sale list from the first HaveNum entries of the object's manage-ID list,
            // skipping those linked to a placement, and stops once objNum IDs are collected. For
            // example, with HaveNum 4, entries 0 and 2 in use and objNum 1, only entry 1's ID is
            // sent. Fewer free entries send fewer IDs.
            RoomObjectRequestTypes.Sale param = new RoomObjectRequestTypes.Sale();
            UserRoomObjectData objData = UserRoomUtil.GetUserRoomObjData( category, objID );
            List<long> mngIDLists = new List<long>();
            for( int i = 0; i < objData.HaveNum; i++ )
            {
                if( objData.m_MngIDList[i].m_LinkUse == false )
                {
                    mngIDLists.Add( objData.m_MngIDList[i].m_ManageID );
                    if( mngIDLists.Count >= objNum )
                    {
                        break;
                    }
                }
            }
            param.managedRoomObjectId = APIUtility.ArrayToStr<long>( mngIDLists.ToArray() );

            // The request is queued on the network manager, and the caller's callback receives the
            // response.
            MeigewwwParam wwwParam = RoomObjectRequest.Sale(param,callback);
            NetworkQueueManager.Request(wwwParam);
            GameSystem.Inst.ConnectingIcon.Open();
        }

        // サーバーに売却結果受信
        private void OnResponse_Sale(MeigewwwParam wwwParam)
        {
            // A null parsed response returns at once and leaves the step at SellRequest. A result
            // code other than success shows an error window and also keeps the step.
            GameSystem.Inst.ConnectingIcon.Close();

            RoomObjectResponseTypes.Sale param = RoomObjectResponse.Sale(wwwParam, ResponseCommon.DialogType.None);
            if (param == null)
            {
                return;
            }
            
            WWWTypes.ResultCode isSuccess = param.GetResult();
            if (isSuccess != WWWTypes.ResultCode.SUCCESS_0)
            {
                APIUtility.ShowErrorWindowOk(isSuccess.ToMessageString());
            }
            else
            {
                UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
                // On success, the player data and owned room objects are replaced from the
                // response before the completion message step.
                APIUtility.wwwToUserData(param.player, userDataMng.UserData);
                APIUtility.wwwToUserData(param.managedRoomObjects, userDataMng.UserRoomObjDatas);
                this.ChangeStep(eStep.SellCompleteConfirm);
            }
        }
    }
}
