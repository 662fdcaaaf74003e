/*
 * Fills one slot of the selected battle party from the shared character list. The party index
 * comes from local save data and the slot index from the global parameters. Remove clears the slot
 * and a character pick assigns it, and both mark the party edit dirty so it is sent later.
 * OnMenuEnd always returns PartyEdit.
 */
namespace Star
{
	/// <summary>
	/// バトルパーティの枠に入れるキャラを選ぶ.
	/// </summary>
	public class EditState_CharaListPartyEdit : EditState_CharaListBase
	{
		public EditState_CharaListPartyEdit(EditMain owner) : base(owner) { }

		public override int GetStateID() { return (int)EditMain.eState.PartyEditCharaList; }

		protected override void SetMode(Star.UI.Edit.CharaListUI ui)
		{
			ui.SetPartyEditMode(LocalSaveData.Inst.SelectedPartyIndex, SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedPartyMemberIndex);
		}

		protected override int OnMenuEnd(Star.UI.Edit.CharaListUI ui)
		{
			GameGlobalParameter param = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
			switch (ui.SelectButton)
			{
				case Star.UI.Edit.CharaListUI.eButton.Remove:
					EditUtility.RemovePartyMember(LocalSaveData.Inst.SelectedPartyIndex, param.SelectedPartyMemberIndex);
					param.IsDirtyPartyEdit = true;
					break;
				case Star.UI.Edit.CharaListUI.eButton.Chara:
					EditUtility.AssignPartyMember(LocalSaveData.Inst.SelectedPartyIndex, param.SelectedPartyMemberIndex, ui.SelectCharaMngID);
					param.IsDirtyPartyEdit = true;
					break;
			}

			return (int)EditMain.eState.PartyEdit;
		}
	}
}
