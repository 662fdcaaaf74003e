/*
 * Runs the character upgrade screen for the character whose ID is in the global parameters. It
 * loads the upgrade child scene, sets up its UI, and plays it in, opening the edit popup timing
 * and a first-time tutorial tip. Decide sends the selected items to the server. On success it
 * records before and after level and experience in the owner's UpgradeResult, updates local items,
 * character and gold, and ends the menu so the next state is the upgrade result. Back ends the
 * menu with no request and returns to character detail.
 */
using System.Collections.Generic;
using UnityEngine;
using Star.UI;
using Galvitia;
using Star.UI.Edit;
using Star.UI.Global;

namespace Star
{
    public class EditState_Upgrade : EditState
    {
        public Star.UI.Edit.UpgradeUI m_UI;

        public EditState_Upgrade(EditMain owner) : base(owner)
        {
        }

        /// <summary>
        /// Same load, play, wait and unload sequence as the other edit states. None is the state
        /// after the next state has been returned.
        /// </summary>
        enum eStep
        {
            None = -1,

            First,
            LoadWait,
            PlayIn,
            Main,

            UnloadChildSceneWait,
        }
        private eStep m_Step = eStep.None;

        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.UpgradeUI;

        public override int GetStateID()
        {
            return (int)EditMain.eStep.Edit_Upgrade;
        }

        public override void OnStateEnter()
        {
            m_Step = eStep.First;
        }

        public override void OnStateExit()
        {
        }

        public override void OnDispose()
        {
            m_UI = null;
        }

        public override int OnStateUpdate()
        {
            switch (m_Step)
            {
                // リソース読込開始.
                case eStep.First:
                    {
                        SceneLoader loader = SingletonMonoBehaviour<SceneLoader>.Inst;
                        loader.AdditiveChildSceneAsync(m_ChildSceneID, true);

                        m_Step = eStep.LoadWait;
                    }
                    break;

                // リソース読込終了待ち.
                case eStep.LoadWait:
                    {
                        SceneLoader loader = SingletonMonoBehaviour<SceneLoader>.Inst;
                        if (loader.IsCompleteAdditiveChildScene(m_ChildSceneID))
                        {
                            loader.ActivationChildScene(m_ChildSceneID);

                            m_Step = eStep.PlayIn;
                        }
                    }
                    break;

                case eStep.PlayIn:
                    {
                        // When the UI component is not found yet, the step stays at PlayIn and
                        // tries again next frame.
                        if (SetupAndPlayUI() == false)
                            break;

                        // Turned off again in OnResponse_Upgrade after a successful upgrade.
                        MissionManager.SetPopUpActive(eXlsPopupTiming.PopEdit, true);

                        SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.OpenTipsWindowIfNotOccurred(eTutorialTipsListDB.FIRST_CHARA_UPGRADE);
                        
                        m_Step = eStep.Main;
                    }
                    break;

                case eStep.Main:
                    {
                        if (m_UI.IsMenuEnd())
                        {
                            // A global shortcut takes priority over the button choice and goes to
                            // Destroy.
                            if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut)
                            {
                                m_NextState = (int)EditMain.eStep.Destroy;
                            }
                            else
                            {
                                switch (m_UI.SelectButton)
                                {
                                    
                                    // Decide reaches this branch only after a successful response
                                    // has ended the menu, because the request failure paths leave
                                    // the menu open.
                                    case CharaEditSceneUIBase.eButton.Decide:
                                        {
                                            m_NextState = (int)EditMain.eStep.Edit_UpgradeResult;
                                        }
                                        break;

                                    // Back and any other button return to the character detail
                                    // step.
                                    default:
                                        {
                                            m_NextState = (int)EditMain.eStep.Edit_CharaDetail;
                                        }
                                        break;
                                }
                            }

                            SceneLoader loader = SingletonMonoBehaviour<SceneLoader>.Inst;
                            loader.UnloadChildSceneAsync(m_ChildSceneID);
                            m_Step = eStep.UnloadChildSceneWait;
                        }
                    }
                    break;
                
                // 子シーン破棄待ち.
                case eStep.UnloadChildSceneWait:
                    {
                        SceneLoader loader = SingletonMonoBehaviour<SceneLoader>.Inst;
                        if (loader.IsCompleteUnloadChildScene(m_ChildSceneID))
                        {
                            m_Step = eStep.None;
                            return m_NextState;
                        }
                    }
                    break;
            }

            return -1;
        }

        /// <summary>
        /// 演出しつつ表示
        /// </summary>
        public bool SetupAndPlayUI()
        {
            m_UI = UIUtility.GetMenuComponent<UpgradeUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
            if (m_UI == null)
                return false;

            // SelectedCharaMngID is read here and again when the request is sent, so it must not
            // change while this screen is open.
            m_UI.Setup(SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedCharaMngID);
            m_UI.OnClickButton += OnClickButton;

            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.Upgrade);

            m_UI.PlayIn();

            return true;
        }

        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
            // Back sends no request; it ends the menu at once.
            base.OnClickBackButton(isCallFromShortCut);

            GoToMenuEnd();
        }

        private void OnClickButton()
        {
            // Only Decide starts a request; other buttons do nothing here.
            switch (m_UI.SelectButton)
            {
                //↓ ManagedCharacter/upgrade
                case CharaEditSceneUIBase.eButton.Decide:
                    {
                        // The menu is not ended here. OnResponse_Upgrade calls GoToMenuEnd only
                        // after the server reports SUCCESS.
                        Request_Upgrade(SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedCharaMngID, m_UI.GetSelectItemInfos(), OnResponse_Upgrade);
                    }
                    break;
            }
        }

        /// <summary>
        /// UIアウトに遷移
        /// </summary>
        private void GoToMenuEnd()
        {
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();

            m_UI.PlayOut();
        }

        /// <summary>
        /// キャラ強化リクエスト
        /// </summary>
        public void Request_Upgrade(long charaMngID, Star.UI.Edit.SelectItemPanel.UseItemInfos selectItem, MeigewwwParam.Callback callback)
        {
            PlayerRequestTypes.Characterupgrade param = new PlayerRequestTypes.Characterupgrade();

            List<int> itemID = new List<int>();
            List<int> amount = new List<int>();
            for (int i = 0; i < selectItem.HowManyAdapters(); i++)
            {
                if (selectItem.GetId(i) != -1)
                {
                    itemID.Add(selectItem.GetId(i));
                    amount.Add(selectItem.GetNum(i));
                }
            }

            param.managedCharacterId = charaMngID;
            param.itemId = APIUtility.ArrayToStr<int>(itemID.ToArray());
            param.amount = APIUtility.ArrayToStr<int>(amount.ToArray());

            MeigewwwParam wwwParam = PlayerRequest.Characterupgrade(param, callback);
            NetworkQueueManager.Request(wwwParam);

            SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
        }

        /// <summary>
        /// A null response returns with no further handling. On success the handler fills the
        /// owner's UpgradeResult, which EditState_UpgradeResult reads next.
        /// </summary>
        private void OnResponse_Upgrade(MeigewwwParam wwwParam)
        {
            PlayerResponseTypes.Characterupgrade response = PlayerResponse.Characterupgrade(wwwParam, ResponseCommon.DialogType.None);
            if (response == null)
            {
                return;
            }

            WWWTypes.ResultCode resultCode = response.GetResult();
            switch (resultCode)
            {
                // アップグレード成功
                case WWWTypes.ResultCode.SUCCESS:
                    {
                        UserDataManager userDataMng = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;

                        // The character is found using the ID the server returned, not the ID the
                        // request was sent with.
                        UserCharacterData charaData = userDataMng.GetUserCharaData(response.managedCharacter.managedCharacterId);

                        EditMain.UpgradeResultData resultData = new EditMain.UpgradeResultData();
                        resultData.m_CharaMngID = response.managedCharacter.managedCharacterId;

                        // 強化失敗, 強化大失敗, 強化大成功
                        resultData.m_SuccessType = response.successType;

                        // 経験値
                        resultData.m_BeforeLv = charaData.Param.Lv;
                        resultData.m_BeforeExp = charaData.Param.Exp;
                        APIUtility.wwwToUserData(response.itemSummary, userDataMng.UserItemDatas);
                        APIUtility.wwwToUserData(response.managedCharacter, charaData);
                        userDataMng.UserData.Gold = response.gold;

                        resultData.m_AfterLv = charaData.Param.Lv;
                        resultData.m_AfterExp = charaData.Param.Exp;

                        m_Owner.UpgradeResult = resultData;

                        MissionManager.SetPopUpActive(eXlsPopupTiming.PopEdit, false);
                        MissionManager.UnlockAction(eXlsMissionSeg.Edit, eXlsMissionEditFuncType.CharaStorength);

                        // GoToMenuEnd lets the Main step move on to Edit_UpgradeResult. Closing
                        // the global UI hides it for the result screen, which opens it again when
                        // it unloads.
                        GoToMenuEnd();
                        SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Close();
                    }
                    break;

                // アップグレード×
                case WWWTypes.ResultCode.CHARACTER_UPGRADE_LIMIT:
                // Both limit codes and every other failure only show the result code's message,
                // and the upgrade screen stays open.
                case WWWTypes.ResultCode.GOLD_IS_SHORT:
                    {
                        APIUtility.ShowErrorWindowOk(resultCode.ToMessageString(), null);
                    }
                    break;


                default:
                    {
                        APIUtility.ShowErrorWindowOk(resultCode.ToMessageString(), null);
                    }
                    break;
            }
        }
    }
}
