/*
 * Binds one StaminaRecipeItemData to a scroll row. Item ID -1 shows the gem icon and its gem-count
 * object, and any other ID shows that item's icon with the gem count hidden. The row is darkened
 * when its data is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	namespace UI
	{
		public class StaminaRecipeItem : ScrollItemIcon
		{
			[SerializeField]
			PrefabCloner m_VariableIconCloner;

			[SerializeField]
			Text m_TitleNameText;

			[SerializeField]
			Text m_HavenumText;

			[SerializeField]
			Text m_DetailText;

			[SerializeField]
			GameObject m_GemNumObj;

			protected override void ApplyData()
			{
				StaminaRecipeItemData castedData = (StaminaRecipeItemData)m_Data;
				if (castedData.m_ItemID == -1)
				{
					m_VariableIconCloner.GetInst<VariableIconWithFrame>().ApplyGem();
					m_GemNumObj.SetActive(true);
				}
				else
				{
					m_VariableIconCloner.GetInst<VariableIconWithFrame>().ApplyItem(castedData.m_ItemID);
					m_GemNumObj.SetActive(false);
				}
				m_TitleNameText.text = castedData.m_Title;
				m_HavenumText.text = castedData.m_HaveNumText;
				m_DetailText.text = castedData.m_DetailText;
				// Set before the base call, so m_IsDark is already current when base.ApplyData
				// runs.
				m_IsDark = !castedData.m_Interactable;

				base.ApplyData();

			}
		}
	}
}
