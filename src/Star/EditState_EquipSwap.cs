using System.Collections.Generic;
using Galvitia;

namespace Star
{
	/// <summary>
	/// マスターオーブの付け替え. 付け替えていたら抜けるときに送る.
	/// </summary>
	public class EditState_EquipSwap : EditState
	{
		private enum eStep
		{
			None = -1,
			First,
			LoadWait,
			PlayIn,
			Main,
			UnloadChildSceneWait,
		}
		private eStep m_Step = eStep.None;

		private Star.UI.Edit.MasterEquipUI m_UI;

		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.MasterEquipUI;

		public EditState_EquipSwap(EditMain owner) : base(owner) { }

		public override int GetStateID() { return (int)EditMain.eState.EquipSwap; }

		public override void OnStateEnter()
		{
			m_Step = eStep.First;
		}

		public override void OnDispose()
		{
			m_UI = null;
		}

		public override int OnStateUpdate()
		{
			switch (m_Step)
			{
				case eStep.First:
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID);
					m_Step = eStep.LoadWait;
					break;

				case eStep.LoadWait:
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID))
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);
						m_Step = eStep.PlayIn;
					}
					break;

				case eStep.PlayIn:
					m_UI = UIUtility.GetMenuComponent<Star.UI.Edit.MasterEquipUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
					if (m_UI == null)
					{
						break;
					}

					m_UI.Setup();
					SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
					m_UI.PlayIn();
					m_Step = eStep.Main;
					break;

				case eStep.Main:
					if (m_UI.IsMenuEnd())
					{
						m_NextState = SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut ? (int)eStateMain.ShortCut : (int)EditMain.eState.EditTop;
						SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ChildSceneID);
						m_Step = eStep.UnloadChildSceneWait;
					}
					break;

				case eStep.UnloadChildSceneWait:
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(m_ChildSceneID))
					{
						m_Step = eStep.None;
						return m_NextState;
					}
					break;
			}

			return -1;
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
				APIUtility.ShowErrorWindowOk(resultCode.ToMessageString(), null);
				return;
			}

			List<UserMasterOrbData> orbs = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserMasterOrbDatas;
			for (int i = 0; i < orbs.Count; i++)
			{
				orbs[i].IsEquip = orbs[i].MngID == m_UI.CurrentEquipMasterOrbMngID;
			}
			m_UI.PlayOut();
		}
	}
}
