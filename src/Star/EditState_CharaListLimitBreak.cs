/*
 * Sets the shared character list to limit break mode. Picking a character stores its managed ID in
 * the global parameters and goes to LimitBreak; any other exit returns to the edit top.
 */
namespace Star
{
	/// <summary>
	/// 限界突破するキャラを選ぶ.
	/// </summary>
	public class EditState_CharaListLimitBreak : EditState_CharaListBase
	{
		public EditState_CharaListLimitBreak(EditMain owner) : base(owner) { }

		public override int GetStateID() { return (int)EditMain.eState.CharaListLimit; }

		protected override void SetMode(Star.UI.Edit.CharaListUI ui)
		{
			ui.SetLimitBreakMode();
		}

		protected override int OnMenuEnd(Star.UI.Edit.CharaListUI ui)
		{
			if (ui.SelectButton == Star.UI.Edit.CharaListUI.eButton.Chara)
			{
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedCharaMngID = ui.SelectCharaMngID;
				return (int)EditMain.eState.LimitBreak;
			}

			return (int)EditMain.eState.EditTop;
		}
	}
}
