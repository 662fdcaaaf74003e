/*
 * Lets the user pick normal or specified evolution materials. Each button is enabled only when
 * EditUtility allows that kind of evolution. Picking toggles the selection, enables Decide while
 * something is chosen, and reports the change so the screen simulates again.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// 進化素材の選択. 0が通常素材, 1が指定素材. 足りないほうは選べない.
	/// </summary>
	public class EvolutionMaterialPanel : CharaEditSceneMaterialPanel
	{
		[SerializeField]
		private CustomButton m_NormalButton;

		[SerializeField]
		private CustomButton m_SpecifyButton;

		[SerializeField]
		private CustomButton m_DecideButton;

		private int m_SelectButtonIdx = -1;

		public override void Setup(EquipWeaponCharacterDataController cdc)
		{
			m_NormalButton.Interactable = EditUtility.CanEvolution(cdc.GetCharaMngId(), false);
			m_SpecifyButton.Interactable = EditUtility.CanEvolution(cdc.GetCharaMngId(), true);
			m_SelectButtonIdx = -1;
			m_DecideButton.Interactable = false;
		}

		public override int GetSelectButtonIdx()
		{
			return m_SelectButtonIdx;
		}

		protected override CustomButton GetDecideButton()
		{
			return m_DecideButton;
		}

		public override void OnClickSelectButton()
		{
			OnClickSelectButton(m_SelectButtonIdx);
		}

		public override void OnClickSelectButton(int idx)
		{
			// This acts as a toggle: with -1 selected, clicking 0 gives 0, clicking 0 again gives
			// -1, and clicking 1 while 0 is selected gives 1. The parameterless overload sends the
			// current index again, which clears it.
			m_SelectButtonIdx = (m_SelectButtonIdx != idx) ? idx : -1;
			m_DecideButton.Interactable = m_SelectButtonIdx >= 0;

			ExecuteOnMaterialsChanged();
		}
	}
}
