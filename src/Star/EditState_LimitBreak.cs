/*
 * Runs the limit break screen for the character chosen in the global parameters. Decide sends a
 * request with that character's recipe from the character list DB and the chosen material index.
 * On success the handler records the values from before the change and applies the returned items,
 * character and gold to user data. It then stores the result on EditMain, unlocks the mission, and
 * plays the UI out with the global UI closed. OnMenuEnd then goes to the result state after
 * Decide, to the shortcut target, or back to the list.
 */
using Galvitia;
using Star.UI.Edit;

namespace Star
{
	/// <summary>
	/// 限界突破. 選んだ素材で送り, 結果を残して結果ステートへ進む.
	/// </summary>
	public class EditState_LimitBreak : EditState_ChildSceneBase<LimitBreakUI>
	{
		public EditState_LimitBreak(EditMain owner) : base(owner, SceneDefine.eChildSceneID.LimitBreakUI) { }

		public override int GetStateID() { return (int)EditMain.eState.LimitBreak; }

		protected override void Setup()
		{
			m_UI.Setup(SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedCharaMngID);
			m_UI.OnClickButton += OnClickButton;
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
		}

		protected override int OnMenuEnd()
		{
			if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut)
			{
				return (int)eStateMain.ShortCut;
			}
			// Decide leads to LimitBreakResult, which reads the data OnResponse_LimitBreak stored
			// on EditMain.
			if (m_UI.SelectButton == CharaEditSceneUIBase.eButton.Decide)
			{
				return (int)EditMain.eState.LimitBreakResult;
			}
			return (int)EditMain.eState.CharaListLimit;
		}

		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			base.OnClickBackButton(isCallFromShortCut);

			m_UI.PlayOut();
		}

		private void OnClickButton()
		{
			if (m_UI.SelectButton == CharaEditSceneUIBase.eButton.Decide)
			{
				Request_LimitBreak(SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedCharaMngID, m_UI.SelectButtonIdx);
			}
		}

		/// <summary>
		/// 限界突破リクエスト. itemIndexは素材の選択肢.
		/// </summary>
		public void Request_LimitBreak(long charaMngID, int itemIndex)
		{
			// charaMngID must exist in user data, because its Param is read without a null check
			// to pick the recipe.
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
			// Items, then the character, then gold are written from the response. The
			// before-values above must be read first because the character write updates
			// charaData.
			APIUtility.wwwToUserData(response.itemSummary, userDataMng.UserItemDatas);
			APIUtility.wwwToUserData(response.managedCharacter, charaData);
			// Gold is overwritten with the response's value, not adjusted by a difference.
			userDataMng.UserData.Gold = response.gold;

			m_Owner.LimitBreakResult = resultData;

			MissionManager.UnlockAction(eXlsMissionSeg.Edit, eXlsMissionEditFuncType.CharaLimitBreak);

			m_UI.PlayOut();
			// The global UI closed here is reopened by EditState_LimitBreakResult when that state
			// leaves.
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Close();
		}
	}
}
