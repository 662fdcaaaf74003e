/*
 * Sets the shared character list to evolution mode. Picking a character stores its managed ID in
 * the global parameters and goes to Evolution; any other exit returns to the edit top.
 */
namespace Star
{
	/// <summary>
	/// 進化するキャラを選ぶ.
	/// </summary>
	public class EditState_CharaListEvolution : EditState_CharaListBase
	{
		public EditState_CharaListEvolution(EditMain owner) : base(owner) { }

		public override int GetStateID() { return (int)EditMain.eState.CharaListEvolution; }

		protected override void SetMode(Star.UI.Edit.CharaListUI ui)
		{
			ui.SetEvolutionMode();
		}

		protected override int OnMenuEnd(Star.UI.Edit.CharaListUI ui)
		{
			if (ui.SelectButton == Star.UI.Edit.CharaListUI.eButton.Chara)
			{
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedCharaMngID = ui.SelectCharaMngID;
				return (int)EditMain.eState.Evolution;
			}

			return (int)EditMain.eState.EditTop;
		}
	}
}
