/*
 * Picks the weapon for one member of the selected battle party from the weapon list child scene.
 * Setup shows the list for that party and member, and picking a weapon plays the UI out. OnMenuEnd
 * then writes the choice locally and marks the party edit dirty; every non-shortcut exit goes back
 * to PartyEdit.
 */
using Star.UI.WeaponList;

namespace Star
{
	/// <summary>
	/// バトルパーティの枠のキャラに装備する武器を選ぶ.
	/// </summary>
	public class EditState_WeaponListPartyEdit : EditState_ChildSceneBase<WeaponListUI>
	{
		public EditState_WeaponListPartyEdit(EditMain owner) : base(owner, SceneDefine.eChildSceneID.WeaponListUI) { }

		public override int GetStateID() { return (int)EditMain.eState.PartyEditWeaponList; }

		protected override void Setup()
		{
			m_UI.SetupEquip(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas[LocalSaveData.Inst.SelectedPartyIndex], SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedPartyMemberIndex);
			m_UI.OnClickButton += OnClickButton;
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
		}

		protected override int OnMenuEnd()
		{
			if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut)
			{
				return (int)eStateMain.ShortCut;
			}
			// 武器を選ぶか「なし」で外す. 送るのはパーティ編成を抜けるとき.
			if (m_UI.SelectButton == WeaponListUI.eButton.Weapon)
			{
				int memberIndex = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedPartyMemberIndex;
				// A selected ID of -1 is the empty choice and removes the weapon; any other ID is
				// assigned to the member.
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
			return (int)EditMain.eState.PartyEdit;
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
