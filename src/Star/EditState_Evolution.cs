/*
 * Runs the evolution screen for the character whose management id is held in the global
 * parameters. It loads the evolution child scene, sets the UI up for that character and waits for
 * the player to confirm. Confirming triggers OnClickButton, which sends the evolution request with
 * the chosen material index. On a successful response the user data is updated, a result record is
 * stored on the owner for the result state and the menu is played out. Main then sees that the
 * menu has ended, picks EvolutionResult for Decide or the evolution list otherwise, and unloads
 * the child scene before returning that state id.
 */
using CharacterListDB = Star.CharacterListDB;

namespace Star {
    /// <summary>
    /// 進化
    /// </summary>
    public class EditState_Evolution : EditState {
        /// <summary>
        /// STEP
        /// </summary>
        private enum eStep {
            None = -1,
            First,
            LoadWait,
            PlayIn,

            Main,
            UnloadChildSceneWait,
        }
        private eStep m_Step = eStep.None;

        /// <summary>
        /// Found in SetupAndPlayUI after the child scene is activated and cleared in OnDispose;
        /// OnStateUpdate and the button handlers use it without a null check.
        /// </summary>
        public Star.UI.Edit.EvolutionUI m_UI;

        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.EvolutionUI;

        //==============================
        // Constructor
        //==============================
        public EditState_Evolution(EditMain owner) : base(owner) { }

        //==============================
        // EditState override
        //==============================
        public override int GetStateID() { return (int)EditMain.eState.Evolution; }

        public override void OnStateEnter()
        {
            this.m_Step = eStep.First;
        }

        public override void OnStateExit() {}

        public override void OnDispose()
        {
            m_UI = null;
        }

        public override int OnStateUpdate()
        {
            switch(this.m_Step) {
                case eStep.First: {
                    SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(this.m_ChildSceneID);
                    this.m_Step = eStep.LoadWait;
                }
                    break;
                case eStep.LoadWait: {
                    if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(this.m_ChildSceneID)) {
                        SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(this.m_ChildSceneID);

                        this.m_Step = eStep.PlayIn;
                    }
                }
                    break;
                case eStep.PlayIn: {
                    bool isSetup = this.SetupAndPlayUI();
                    if (!isSetup) {
                        // SetupAndPlayUI returns false while the UI component cannot be found yet;
                        // PlayIn retries on each update until it succeeds.
                        break;
                    }

                    this.m_Step = eStep.Main;
                }
                    break;
                case eStep.Main: {
                    if (this.m_UI.IsMenuEnd()) {
                        if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut) {
                            this.m_NextState = (int)eStateMain.ShortCut;
                        }
                        else {
                            // Decide reaches this point after the success branch of
                            // OnResponse_Evolution plays the menu out, and it leads to the result
                            // state; any other value returns to the evolution list.
                            switch (this.m_UI.SelectButton) {
                                case Star.UI.Edit.CharaEditSceneUIBase.eButton.Decide: {
                                    this.m_NextState = (int)EditMain.eState.EvolutionResult;
                                }
                                    break;
                                default: {
                                    this.m_NextState = (int)EditMain.eState.CharaListEvolution;
                                }
                                    break;
                            }
                        }

                        // The next state id is kept in m_NextState and returned only after the
                        // unload completes.
                        SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(this.m_ChildSceneID);
                        this.m_Step = eStep.UnloadChildSceneWait;
                    }
                }
                    break;
                case eStep.UnloadChildSceneWait: {
                    if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(this.m_ChildSceneID)) {
                        this.m_Step = eStep.None;

                        return this.m_NextState;
                    }
                }
                    break;
            }

            return -1;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public bool SetupAndPlayUI()
        {
            m_UI = UIUtility.GetMenuComponent<Star.UI.Edit.EvolutionUI>(SceneDefine.CHILD_SCENE_INFOS[this.m_ChildSceneID].m_SceneName);
            if (m_UI == null) {
                return false;
            }

            m_UI.Setup(SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedCharaMngID);
            // OnClickButton reacts only to Decide, turning the confirmation into the network
            // request.
            m_UI.OnClickButton += this.OnClickButton;

            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(this.OnClickBackButton);
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.Evolution);

            m_UI.PlayIn();

            return true;
        }

        /// <summary>
        /// NONE以外のボタンが押された際のコールバック
        /// </summary>
        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
            base.OnClickBackButton(isCallFromShortCut);

            this.GoToMenuEnd();
        }

        //==============================
        // Private methods
        //==============================
        /// <summary>
        /// ボタンが押された時
        /// </summary>
        private void OnClickButton()
        {
            switch (this.m_UI.SelectButton) {
                case Star.UI.Edit.CharaEditSceneUIBase.eButton.Decide: {
                    // SelectButtonIdx is passed as the material index: 0 selects the
                    // normal-material recipe, 1 the specified-material recipe, and any other value
                    // makes Request_Evolution return without sending anything.
                    this.Request_Evolution(SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedCharaMngID, this.m_UI.SelectButtonIdx, this.OnResponse_Evolution);
                }
                    break;
            }
        }

        /// <summary>
        /// メニュー終了指示
        /// </summary>
        private void GoToMenuEnd()
        {
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
            m_UI.PlayOut();
        }

        //==============================
        // Request
        //==============================
        /// <summary>
        /// 進化のリクエスト.
        /// </summary>
        /// <param name="charaMngID">キャラクターの管理ID.</param>
        /// <param name="itemIndex">素材の種類.</param>
        /// <param name="callback">Callback.</param>
        public void Request_Evolution(long charaMngID, int itemIndex, Galvitia.MeigewwwParam.Callback callback)
        {
            // リクエスト生成
            PlayerRequestTypes.Characterevolution param = new PlayerRequestTypes.Characterevolution();

            // キャラクター情報取得
            UserCharacterData charaUserData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserCharaData(charaMngID);

            CharacterEvolutionListDB_Param evolutionParam;
            // Example: itemIndex 1 looks up the specified-material recipe for the character's
            // current CharaID, while itemIndex 2 returns before a request is built or the
            // connecting icon is opened.
            if (itemIndex == 0) {
                CharacterEvolutionListDB_Ext.GetNormalMaterialParamBySrcCharaID(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaEvolutionListDB, charaUserData.Param.CharaID, out evolutionParam);
            }
            else if (itemIndex == 1) {
                CharacterEvolutionListDB_Ext.GetSpecifyMaterialParamBySrcCharaID(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaEvolutionListDB, charaUserData.Param.CharaID, out evolutionParam);
            }
            else {
                return;
            }

            // 進化したいキャラクターの管理IDを指定
            param.managedCharacterId = charaMngID;

            // 進化レシピのID
            param.recipeId = evolutionParam.m_RecipeID;

            // The response goes to the callback passed in, which from OnClickButton is
            // OnResponse_Evolution.
            Galvitia.MeigewwwParam wwwParam = PlayerRequest.Characterevolution(param, callback);
            Galvitia.NetworkQueueManager.Request(wwwParam);

            // The connecting icon is opened after the request is queued; this method does not
            // close it.
            SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
        }

        /// <summary>
        /// 進化のレスポンス.
        /// </summary>
        /// <param name="wwwParam">Www param.</param>
        private void OnResponse_Evolution(Galvitia.MeigewwwParam wwwParam)
        {
            // レスポンスを解析
            PlayerResponseTypes.Characterevolution param = PlayerResponse.Characterevolution(wwwParam);
            // A null parse result ends the handler with no error window, and the menu stays open.
            if (param == null) {
                return;
            }

            WWWTypes.ResultCode resultCode = param.GetResult();
            switch (resultCode) {
                // 進化成功
                case WWWTypes.ResultCode.SUCCESS: {
                    UserDataManager udm = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;
                    // The source CharaID is read before the user data is overwritten; after
                    // wwwToUserData the same object holds the evolved character, whose CharaID
                    // becomes the destination id.
                    UserCharacterData charaUserData = udm.GetUserCharaData(param.managedCharacter.managedCharacterId);

                    EditMain.EvolutionResultData result = new EditMain.EvolutionResultData();
                    result.m_CharaMngID = param.managedCharacter.managedCharacterId;
                    result.m_SrcCharaID = charaUserData.Param.CharaID;

                    // ユーザーデータを更新
                    APIUtility.wwwToUserData(param.itemSummary, udm.UserItemDatas);
                    APIUtility.wwwToUserData(param.managedCharacter, charaUserData);
                    // Gold is replaced with the value from the response rather than adjusted
                    // locally.
                    udm.UserData.Gold = param.gold;

                    result.m_DestCharaID = charaUserData.Param.CharaID;
                    // The result record is handed to EditState_EvolutionResult through the owner.
                    m_Owner.EvolutionResult = result;

                    MissionManager.SetPopUpActive(eXlsPopupTiming.PopEdit, false);
                    MissionManager.UnlockAction(eXlsMissionSeg.Edit, eXlsMissionEditFuncType.CharaEvelution);

                    // Playing the menu out lets Main detect the end; the global UI is closed here
                    // and reopened by the result state when it finishes.
                    this.GoToMenuEnd();
                    SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Close();
                }
                    break;

                // ゴールド不足
                case WWWTypes.ResultCode.GOLD_IS_SHORT: {
                    // Both error branches only show the message for the result code and leave the
                    // evolution menu open for another try.
                    APIUtility.ShowErrorWindowOk(resultCode.ToMessageString());
                }
                    break;

                // その他エラー
                default: {
                    APIUtility.ShowErrorWindowOk(resultCode.ToMessageString());
                }
                    break;
            }
        }
    }
}
