/*
 * The evolution screen. The simulation depends only on the character's management ID. The after
 * preview is built from it only once a material kind is selected, so with nothing chosen the after
 * data is null. Choice buttons forward their index to the material panel.
 */
namespace Star.UI.Edit
{
	/// <summary>
	/// 進化画面. 素材の種類を選ぶと進化後のキャラを試算して見せる.
	/// </summary>
	public class EvolutionUI : CharaEditSceneUI<EvolutionMaterialPanel, EditUtility.SimulateEvolutionParam>
	{
		protected override EditUtility.SimulateEvolutionParam Simulate(EquipWeaponCharacterDataController cdc)
		{
			return EditUtility.SimulateEvolution(cdc.GetCharaMngId());
		}

		protected override CharacterDataController ConvertSimulateParamToAfterCharacterData(EditUtility.SimulateEvolutionParam param)
		{
			if (param == null || m_MaterialPanel.GetSelectButtonIdx() < 0)
			{
				return null;
			}

			return new AfterEvolutionCharacterController().Setup(new AfterEvolutionParamWrapper(param));
		}

		protected override eText_MessageDB GetCheckWindowTitle()
		{
			return eText_MessageDB.CharacterEvolutionCheckWindowTitle;
		}

		protected override eText_MessageDB GetCheckWindowMessage()
		{
			return eText_MessageDB.CharacterEvolutionCheckWindowMessage;
		}

		public void OnClickChoicesButton(int idx)
		{
			m_MaterialPanel.OnClickSelectButton(idx);
		}
	}
}
