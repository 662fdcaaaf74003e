using Star.UI.WeaponList;

namespace Star
{
	/// <summary>
	/// バトルパーティの枠のキャラに装備する武器を選ぶ.
	/// </summary>
	public class EditState_WeaponListPartyEdit : EditState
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

		private WeaponListUI m_UI;

		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.WeaponListUI;

		public EditState_WeaponListPartyEdit(EditMain owner) : base(owner) { }

		public override int GetStateID() { return (int)EditMain.eState.PartyEditWeaponList; }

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
					m_UI = UIUtility.GetMenuComponent<WeaponListUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
					if (m_UI == null)
					{
						break;
					}

					m_UI.SetupEquip(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas[LocalSaveData.Inst.SelectedPartyIndex], SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedPartyMemberIndex);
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
						else
						{
							// 武器を選ぶか「なし」で外す. 送るのはパーティ編成を抜けるとき.
							if (m_UI.SelectButton == WeaponListUI.eButton.Weapon)
							{
								int memberIndex = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedPartyMemberIndex;
								if (m_UI.SelectedWeaponMngID == -1)
								{
									EditUtility.RemovePartyWeapon(LocalSaveData.Inst.SelectedPartyIndex, memberIndex);
								}
								else
								{
									EditUtility.AssignPartyWeapon(LocalSaveData.Inst.SelectedPartyIndex, memberIndex, m_UI.SelectedWeaponMngID);
								}
								SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.IsDirtyPartyEdit = true;
							}
							m_NextState = (int)EditMain.eState.PartyEdit;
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
			m_UI.PlayOut();
		}
	}
}
