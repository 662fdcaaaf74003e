/*
 * Lets the player swap the equipped master orb and saves the choice only when leaving. Back
 * compares the UI's current orb with the one flagged as equipped in user data. If they differ, it
 * sends the set request; after success it updates every orb's flag locally and plays out. If they
 * match, it plays out at once. On close it goes to the shortcut target or the edit top.
 */
using System.Collections.Generic;
using Galvitia;

namespace Star
{
	/// <summary>
	/// マスターオーブの付け替え. 付け替えていたら抜けるときに送る.
	/// </summary>
	public class EditState_EquipSwap : EditState_ChildSceneBase<Star.UI.Edit.MasterEquipUI>
	{
		public EditState_EquipSwap(EditMain owner) : base(owner, SceneDefine.eChildSceneID.MasterEquipUI) { }

		public override int GetStateID() { return (int)EditMain.eState.EquipSwap; }

		protected override void Setup()
		{
			m_UI.Setup();
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
		}

		protected override int OnMenuEnd()
		{
			return SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut ? (int)eStateMain.ShortCut : (int)EditMain.eState.EditTop;
		}

		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			base.OnClickBackButton(isCallFromShortCut);

			if (m_UI.CurrentEquipMasterOrbMngID != GetEquipMasterOrbMngID())
			{
				NetworkQueueManager.Request(PlayerRequest.Masterorbset(m_UI.CurrentEquipMasterOrbMngID, OnResponse_MasterOrbSet));
				SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
			}
			else
			{
				m_UI.PlayOut();
			}
		}

		/// <summary>
		/// ユーザーデータ上で装備しているオーブ. なければ-1.
		/// </summary>
		private long GetEquipMasterOrbMngID()
		{
			List<UserMasterOrbData> orbs = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserMasterOrbDatas;
			for (int i = 0; i < orbs.Count; i++)
			{
				if (orbs[i].IsEquip)
				{
					return orbs[i].MngID;
				}
			}
			// -1 when no orb is flagged; a UI value of -1 then matches and nothing is sent.
			return -1;
		}

		private void OnResponse_MasterOrbSet(MeigewwwParam wwwParam)
		{
			PlayerResponseTypes.Masterorbset response = PlayerResponse.Masterorbset(wwwParam, ResponseCommon.DialogType.None);
			if (response == null)
			{
				return;
			}

			WWWTypes.ResultCode resultCode = response.GetResult();
			if (resultCode != WWWTypes.ResultCode.SUCCESS)
			{
				// The UI is not played out on failure, so the screen stays open and back can be
				// pressed again.
				APIUtility.ShowErrorWindowOk(resultCode.ToMessageString(), null);
				return;
			}

			List<UserMasterOrbData> orbs = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserMasterOrbDatas;
			for (int i = 0; i < orbs.Count; i++)
			{
				// Only the orb matching the UI's choice stays flagged; every other orb is cleared.
				orbs[i].IsEquip = orbs[i].MngID == m_UI.CurrentEquipMasterOrbMngID;
			}
			m_UI.PlayOut();
		}
	}
}
