/*
 * Shows an upgrade's experience and gold cost, appending a not-enough marker to the gold text when
 * the user's gold is short. The decide button is only handed out to the owner.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

namespace Star.UI.Edit
{
	public class UpgradeInfoPanel : MonoBehaviour
	{
		[SerializeField]
		private Text m_ExpText;
		[SerializeField]
		private Text m_MoneyText = null;
		[SerializeField]
		private CustomButton m_DecideButton = null;

		public void Setup()
		{
		}

		public void Apply(long exp, long gold)
		{
			m_ExpText.text = exp.ToString();

			var builder = new StringBuilder();
			builder.Append(UIUtility.GoldValueToString(gold, true));
			if (GameSystem.Inst.UserDataMng.UserData.IsShortOfGold(gold))
			{	// 所持金が足りない
				// Appends to the same builder, so the marker follows the formatted amount.
				UIUtility.GetNotEnoughString(builder);
			}

			m_MoneyText.text = builder.ToString();
		}

		public CustomButton GetDecideButton()
		{
			return m_DecideButton;
		}
	}
}
