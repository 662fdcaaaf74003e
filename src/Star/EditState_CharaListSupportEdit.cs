/*
 * Fills one slot of a support party from the shared character list, with both the party index and
 * the slot index read from the global parameters. Remove clears the slot and a character pick
 * assigns it, and both mark the party edit dirty so the change is sent later. OnMenuEnd always
 * returns SupportPartyEdit.
 */
namespace Star
{
	/// <summary>
	/// サポートパーティの枠に入れるキャラを選ぶ.
	/// </summary>
	public class EditState_CharaListSupportEdit : EditState_CharaListBase
	{
		public EditState_CharaListSupportEdit(EditMain owner) : base(owner) { }

		public override int GetStateID() { return (int)EditMain.eState.SupportPartyEditCharaList; }

		protected override void SetMode(Star.UI.Edit.CharaListUI ui)
		{
			GameGlobalParameter param = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
			ui.SetSupportEditMode(param.SelectedSupportPartyIndex, param.SelectedSupportPartyMemberIndex);
		}

		protected override int OnMenuEnd(Star.UI.Edit.CharaListUI ui)
		{
			GameGlobalParameter param = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
			switch (ui.SelectButton)
			{
				case Star.UI.Edit.CharaListUI.eButton.Remove:
					EditUtility.RemoveSupportPartyMember(param.SelectedSupportPartyIndex, param.SelectedSupportPartyMemberIndex);
					param.IsDirtyPartyEdit = true;
					break;
				case Star.UI.Edit.CharaListUI.eButton.Chara:
					EditUtility.AssignSupportPartyMember(param.SelectedSupportPartyIndex, param.SelectedSupportPartyMemberIndex, ui.SelectCharaMngID);
					param.IsDirtyPartyEdit = true;
					break;
			}

			return (int)EditMain.eState.SupportPartyEdit;
		}
	}
}
