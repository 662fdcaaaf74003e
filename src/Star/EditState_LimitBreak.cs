using Galvitia;
using Star.UI.Edit;

namespace Star
{
	/// <summary>
	/// 限界突破. 選んだ素材で送り, 結果を残して結果ステートへ進む.
	/// </summary>
	public class EditState_LimitBreak : EditState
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

		private LimitBreakUI m_UI;

		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.LimitBreakUI;

		public EditState_LimitBreak(EditMain owner) : base(owner) { }

		public override int GetStateID() { return (int)EditMain.eState.LimitBreak; }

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
					m_UI = UIUtility.GetMenuComponent<LimitBreakUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
					if (m_UI == null)
					{
						break;
					}

					m_UI.Setup(SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedCharaMngID);
					m_UI.OnClickButton += OnClickButton;
					SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
					m_UI.PlayIn();

					m_Step = eStep.Main;
					break;

				case eStep.Main:
					if (m_UI.IsMenuEnd())
					{
						if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut)
						{
							m_NextState = (int)eStateMain.ShortCut;
						}
						else if (m_UI.SelectButton == CharaEditSceneUIBase.eButton.Success)
						{
							m_NextState = (int)EditMain.eState.LimitBreakResult;
						}
						else
						{
							m_NextState = (int)EditMain.eState.CharaListLimit;
						}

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

			m_UI.PlayOut();
		}

		private void OnClickButton()
		{
			if (m_UI.SelectButton == CharaEditSceneUIBase.eButton.Success)
			{
				Request_LimitBreak(SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedCharaMngID, m_UI.SelectButtonIdx);
			}
		}

		/// <summary>
		/// 限界突破リクエスト. itemIndexは素材の選択肢.
		/// </summary>
		public void Request_LimitBreak(long charaMngID, int itemIndex)
		{
			UserCharacterData charaData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserCharaData(charaMngID);

			PlayerRequestTypes.Characterlimitbreak param = new PlayerRequestTypes.Characterlimitbreak();
			param.managedCharacterId = charaMngID;
			param.recipeId = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(charaData.Param.CharaID).m_LimitBreakRecipeID;
			param.itemIndex = itemIndex;

			NetworkQueueManager.Request(PlayerRequest.Characterlimitbreak(param, OnResponse_LimitBreak));
			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
		}

		private void OnResponse_LimitBreak(MeigewwwParam wwwParam)
		{
			PlayerResponseTypes.Characterlimitbreak response = PlayerResponse.Characterlimitbreak(wwwParam, ResponseCommon.DialogType.None);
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

			UserDataManager userDataMng = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;
			UserCharacterData charaData = userDataMng.GetUserCharaData(response.managedCharacter.managedCharacterId);

			EditMain.LimitBreakResultData resultData = new EditMain.LimitBreakResultData();
			resultData.m_CharaMngID = response.managedCharacter.managedCharacterId;
			// 反映前に処理前の値を残す.
			resultData.m_BeforeLimitBreak = charaData.Param.LimitBreak;
			resultData.m_BeforeMaxLv = charaData.Param.MaxLv;
			APIUtility.wwwToUserData(response.itemSummary, userDataMng.UserItemDatas);
			APIUtility.wwwToUserData(response.managedCharacter, charaData);
			userDataMng.UserData.Gold = response.gold;

			m_Owner.LimitBreakResult = resultData;

			MissionManager.UnlockAction(eXlsMissionSeg.Edit, eXlsMissionEditFuncType.CharaLimitBreak);

			m_UI.PlayOut();
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Close();
		}
	}
}
