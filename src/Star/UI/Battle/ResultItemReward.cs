/*
 * Result panel for dropped items and gold. Prepare clears both labels and the buffer. Each
 * AddItemData call appends one line and redraws the whole item list.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	// リザルト: ドロップアイテムとゴールド.
	public class ResultItemReward : UIGroup
	{
		[SerializeField]
		private Text m_ItemText = null;
		[SerializeField]
		private Text m_GoldText = null;

		private StringBuilder m_Items = new StringBuilder();

		public void Prepare()
		{
			m_Items.Length = 0;
			m_ItemText.text = string.Empty;
			m_GoldText.text = string.Empty;
		}

		public void AddItemData(int itemID, int num)
		{
			string name = GameSystem.Inst.DbMng.ItemListDB.GetParam(itemID).m_Name;
			// Falls back to the numeric ID when the item has no name; for example, unnamed item
			// 1001 with a count of 3 adds "1001 x3".
			m_Items.Append(string.IsNullOrEmpty(name) ? itemID.ToString() : name).Append(" x").Append(num).Append('\n');
			m_ItemText.text = m_Items.ToString();
		}

		public void SetGoldData(long rewardGold, long afterGold)
		{
			// For example, a reward of 500 with a total of 12000 shows "Gold +500 (12000)".
			m_GoldText.text = "Gold +" + rewardGold + " (" + afterGold + ")";
		}
	}
}
