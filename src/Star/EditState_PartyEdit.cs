/*
 * Adapts the party edit base to battle parties. The selected party index lives in local save data,
 * while the member index and chosen character go to the global parameters. The list state opened
 * depends on whether a weapon slot is selected. Saving the whole set goes through
 * EditMain.Request_BattlePartySetAll with GoToMenuEnd as its success callback. Renaming sends only
 * the name and writes it into user data after success, and shows an NG word message or a general
 * error otherwise.
 */
using Galvitia;

namespace Star
{
	/// <summary>
	/// バトルパーティ編成. 変更は抜けるときにまとめて送る.
	/// </summary>
	public class EditState_PartyEdit : EditState_PartyEditBase<Star.UI.Edit.PartyEditUI>
	{
		public EditState_PartyEdit(EditMain owner) : base(owner)
		{
		}

		public override int GetCharaListSceneId()
		{
			return (int)(m_UI.IsSelectWeapon ? EditMain.eState.PartyEditWeaponList : EditMain.eState.PartyEditCharaList);
		}

		public override int GetSelectedPartyIndex()
		{
			return LocalSaveData.Inst.SelectedPartyIndex;
		}

		public override void SetSelectedPartyIndex(int index)
		{
			LocalSaveData.Inst.SelectedPartyIndex = index;
		}

		public override void SetSelectedPartyMemberIndex(int index)
		{
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedPartyMemberIndex = index;
		}

		public override void SetSelectedCharaMngId(long charaMngId)
		{
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedCharaMngID = charaMngId;
		}

		protected override void RequestSetPartyAll()
		{
			m_Owner.Request_BattlePartySetAll(GoToMenuEnd);
		}

		/// <summary>
		/// バトルパーティ名変更リクエスト.
		/// </summary>
		protected override void RequestSetPartyName(string partyName)
		{
			PlayerRequestTypes.Battlepartysetname param = new PlayerRequestTypes.Battlepartysetname();
			// The party comes from the UI's selected index, which must be within
			// UserBattlePartyDatas.
			param.managedBattlePartyId = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas[m_UI.SelectPartyIndex].MngID;
			param.name = partyName;

			// ngワードだった時に元に戻せるよう, 成功してから反映する.
			m_RequestedPartyName = partyName;

			NetworkQueueManager.Request(PlayerRequest.Battlepartysetname(param, OnResponse_BattlePartySetName));
			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
		}

		private void OnResponse_BattlePartySetName(MeigewwwParam wwwParam)
		{
			PlayerResponseTypes.Battlepartysetname response = PlayerResponse.Battlepartysetname(wwwParam, ResponseCommon.DialogType.None, null);
			if (response == null)
			{
				return;
			}

			WWWTypes.ResultCode resultCode = response.GetResult();
			switch (resultCode)
			{
				case WWWTypes.ResultCode.SUCCESS:
					// Looks the party up again by m_UI.SelectPartyIndex. The name window closes
					// only here, so after an NG word or another error it stays open for another
					// try.
					SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas[m_UI.SelectPartyIndex].PartyName = m_RequestedPartyName;
					m_UI.CloseNameChangeWindow();
					break;

				case WWWTypes.ResultCode.NG_WORD:
					APIUtility.ShowErrorWindowOk(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.NgWordError), resultCode.ToMessageString(), null);
					break;

				default:
					APIUtility.ShowErrorWindowOk(resultCode.ToMessageString(), null);
					break;
			}
		}
	}
}
