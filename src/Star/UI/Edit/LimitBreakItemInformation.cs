/*
 * Shows one material row as a name and an owned/required count, and lets the caller toggle the
 * row, its button and a selection marker; it keeps no state beyond the serialized references.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
	/// <summary>
	/// 限界突破の素材1種の選択肢. 必要数と所持数を出す.
	/// </summary>
	public class LimitBreakItemInformation : MonoBehaviour
	{
		[SerializeField]
		private Text m_ItemName;

		[SerializeField]
		private Text m_Num;

		[SerializeField]
		private CustomButton m_Button;

		[SerializeField]
		private GameObject m_Selecting;

		public void Setup()
		{
		}

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void Apply(int itemId, string itemName, int materialNum, int hasCount)
		{
			m_ItemName.text = itemName;
			// The owned count comes first, so 3 owned against 5 required reads "3/5".
			m_Num.text = hasCount + "/" + materialNum;
		}

		public void SetCustomButtonInteractable(bool interactable)
		{
			m_Button.Interactable = interactable;
		}

		public void SetIsSelecting(bool selecting)
		{
			m_Selecting.SetActive(selecting);
		}
	}
}
