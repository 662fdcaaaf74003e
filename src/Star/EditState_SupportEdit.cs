/*
 * Specializes the shared party-edit flow for support parties. It loads the support edit UI, stores
 * the selected party, member and character in the global parameters, and routes the Chara button
 * to the support member-character step. On back, switching the selected party marks the edit
 * dirty, so the base class saves every support party to the server before leaving. Renames are
 * sent per party, and the local name is changed only after the server accepts it.
 */
using System.Collections.Generic;
using UnityEngine;
using Galvitia;
using Star.UI.Global;


namespace Star
{
    public class EditState_SupportEdit : EditState_PartyEditBase<Star.UI.Edit.SupportEditUI>
    {
        public EditState_SupportEdit(EditMain owner) : base(owner)
        {
        }

        public override SceneDefine.eChildSceneID GetChildSceneId()
        {
            return SceneDefine.eChildSceneID.SupportEditUI;
        }

        /// <summary>
        /// Used by the base Main step when the Chara button ends the menu.
        /// </summary>
        public override int GetCharaListSceneId()
        {
            return (int)EditMain.eStep.SupportEdit_MemberChara;
        }

        /// <summary>
        /// Reads the same global field that SetSelectedPartyIndex writes, and OnClickBackButton
        /// compares it with the UI's choice.
        /// </summary>
        public override int GetSelectedPartyIndex()
        {
            return SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedSupportPartyIndex;
        }

        public override void SetSelectedPartyIndex(int index) 
        {
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedSupportPartyIndex = index;
        }

        public override void SetSelectedPartyMemberIndex(int index) 
        {
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedSupportPartyMemberIndex = index;
        }

        public override void SetSelectedCharaMngId(long charaMngId) 
        {
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedSupportCharaMngID = charaMngId;
        }

        protected override void OpenTutorialTipsWindow()
        {
            SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.OpenTipsWindowIfNotOccurred(eTutorialTipsListDB.FIRST_SUPPORT_EDIT);
        }

        /// <summary>
        /// The dirty flag must be set before calling base, because the base method reads
        /// IsDirtyPartyEdit to choose between saving and leaving at once. For example, if the
        /// stored index is 0 and the UI shows 2, the flag is set and a bulk save is sent.
        /// </summary>
        protected override void OnClickBackButton(bool isCallFromShortCut) 
        {
            //選択していたパーティと今選んでいるパーティが異なるならDirtyフラグを立てる.
            GameGlobalParameter param = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
            if (param.SelectedSupportPartyIndex != m_UI.SelectPartyIndex)
            {
                param.IsDirtyPartyEdit = true;
            }

            base.OnClickBackButton(isCallFromShortCut);
        }

        /// <summary>
        /// The base call sets the PartyEdit scene info, and the second call then replaces it with
        /// SupportEdit.
        /// </summary>
        protected override void SetSceneInfo() 
        {
            base.SetSceneInfo();
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.SupportEdit);
        }

        /// <summary>
        /// サポートパーティパーティ一括更新リクエスト
        /// </summary>
        protected override void RequestSetPartyAll() 
        { 
            // The UI's current party becomes the active one in the bulk request. The menu ends
            // only when OnResponse_SupportPartySetAll sees SUCCESS.
            Request_SupportPartySetAll(m_UI.SelectPartyIndex, OnResponse_SupportPartySetAll);
        }

        /// <summary>
        /// サポートパーティ名変更リクエスト
        /// </summary>
        protected override void RequestSetPartyName(string partyName) 
        {
            Request_SupportPartySetName(m_UI.SelectPartyIndex, partyName, OnResponse_SupportPartySetName);
        }

        /// <summary>
        /// サポートパーティ名変更リクエスト
        /// </summary>
        public void Request_SupportPartySetName(int partyIndex, string partyName, MeigewwwParam.Callback callback)
        {
            SupportcharacterRequestTypes.Setname param = new SupportcharacterRequestTypes.Setname();

            // partyIndex indexes UserSupportPartyDatas directly, so it must be within the list's
            // range.
            UserSupportPartyData partyData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserSupportPartyDatas[partyIndex];

            // ngワードだった時にリセットすべき部分なので保存.
            m_RequestedPartyName = partyName;

            param.managedSupportId = partyData.MngID;
            param.name = partyName;

            MeigewwwParam wwwParam = SupportcharacterRequest.Setname(param, callback);
            NetworkQueueManager.Request(wwwParam);

            SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
        }

        /// <summary>
        /// A null response returns with no further handling. On SUCCESS the name goes to the party
        /// at the UI's current index, which matches partyIndex when the call came through
        /// RequestSetPartyName.
        /// </summary>
        protected void OnResponse_SupportPartySetName(MeigewwwParam wwwParam)
        {
            SupportcharacterResponseTypes.Setname response = SupportcharacterResponse.Setname(wwwParam, ResponseCommon.DialogType.None);
            if (response == null)
            {
                return;
            }
            WWWTypes.ResultCode resultCode = response.GetResult();
            switch (resultCode)
            {
                // 成功.
                case WWWTypes.ResultCode.SUCCESS:
                    {

                        UserSupportPartyData partyData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserSupportPartyDatas[m_UI.SelectPartyIndex];
                        partyData.PartyName = m_RequestedPartyName;

                        // The rename window closes only on success. On NG word or other errors it
                        // stays open behind the error dialog.
                        m_UI.CloseNameChangeWindow();
                    }
                    break;

                // NGワード.
                case WWWTypes.ResultCode.NG_WORD:
                    {
                        APIUtility.ShowErrorWindowOk(
                            SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.NgWordError),
                            resultCode.ToMessageString(), null);
                    }
                    break;

                default:
                    {
                        APIUtility.ShowErrorWindowOk(resultCode.ToMessageString(), null);
                    }
                    break;
            }
        }

        /// <summary>
        /// サポートパーティ一括更新リクエスト
        /// </summary>
        public void Request_SupportPartySetAll(int activateSupportPatyIndex, MeigewwwParam.Callback callback)
        {
            // アクティブなサポートパーティを切り替える
            EditUtility.ActivateSupportParty(activateSupportPatyIndex);

            // サポートパーティ一括更新
            SupportcharacterRequestTypes.Set param = new SupportcharacterRequestTypes.Set();

            List<UserSupportPartyData> partys = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserSupportPartyDatas;

            param.supportCharacters = new WWWTypes.PlayerSupport[partys.Count];
            for (int i = 0; i < param.supportCharacters.Length; i++)
            {
                UserSupportPartyData userParty = partys[i];
                param.supportCharacters[i] = new WWWTypes.PlayerSupport();
                param.supportCharacters[i].managedSupportId = userParty.MngID;
                param.supportCharacters[i].name = userParty.PartyName;
                // Each party whose IsActive is true is sent as 1; every other party is sent as 0.
                param.supportCharacters[i].active = userParty.IsActive ? 1 : 0;

                int count = userParty.CharaMngIDs.Count;
                param.supportCharacters[i].managedCharacterIds = new long[count];
                param.supportCharacters[i].managedWeaponIds = new long[count];

                for (int j = 0; j < count; j++)
                {
                    param.supportCharacters[i].managedCharacterIds[j] = userParty.CharaMngIDs[j];
                    param.supportCharacters[i].managedWeaponIds[j] = userParty.WeaponMngIDs[j];
                }
            }

            MeigewwwParam wwwParam = SupportcharacterRequest.Set(param, callback);
            NetworkQueueManager.Request(wwwParam);

            SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
        }

        /// <summary>
        /// SUCCESS runs GoToMenuEnd, which lets the base Main step unload and move on. Error codes
        /// only show a dialog, so the menu stays open and back can be pressed again.
        /// </summary>
        private void OnResponse_SupportPartySetAll(MeigewwwParam wwwParam)
        {
            SupportcharacterResponseTypes.Set response = SupportcharacterResponse.Set(wwwParam, ResponseCommon.DialogType.None);
            if (response == null)
            {
                return;
            }

            WWWTypes.ResultCode resultCode = response.GetResult();
            switch (resultCode)
            {
                // すべて正常
                case WWWTypes.ResultCode.SUCCESS:
                    {
                        GoToMenuEnd();
                    }
                    break;

                // サポートキャラ上限
                case WWWTypes.ResultCode.SUPPORT_CHAR_LIMIT:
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
