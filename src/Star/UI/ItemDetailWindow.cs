/*
 * Opens the detail window and fills its display for one kind of reward. OpenPresent picks that
 * kind from a present type.
 */
using UnityEngine;

namespace Star.UI
{
	//======================================================================
	/// <summary>
	/// アイテム詳細ウィンドウ
	/// </summary>
	public class ItemDetailWindow : UIGroup
	{
		[SerializeField] private ItemDetailDisplay m_Detail = null;

		public void	OpenItem(int itemID)
		{
			Open();
			m_Detail.ApplyItem(itemID);
		}

		public void OpenGem()
		{
			Open();
			m_Detail.ApplyGem();			
		}

		public void OpenGold()
		{
			Open();
			m_Detail.ApplyGold();
		}

		public void OpenKP()
		{
			Open();
			m_Detail.ApplyDorrivik();
		}

		public void OpenPresent(ePresentType type, int id)
		{
			Open();

			// Both gem types share the gem display, and the id is used only for items. Any other
			// type opens the window without changing what it shows.
			switch(type)
			{
				case ePresentType.Gold:
				{
					OpenGold();
				}break;
				case ePresentType.KRRPoint:
				{
					OpenKP();
				}break;
				case ePresentType.UnlimitedGem:
				case ePresentType.LimitedGem:
				{
					OpenGem();
				}break;
				
				case ePresentType.Item:
				{
					OpenItem(id);
				}break;
			}
		}
	}
}
