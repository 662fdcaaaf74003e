/*
 * Shows an item icon and remembers its ID so that a click opens the item detail window for that
 * item.
 */
namespace Star.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	public class ItemIconWithDetail : MonoBehaviour {
		//-----------------------
		[SerializeField]
		private PrefabCloner m_IconCloner;
		//-----------------------

		int m_ItemID = -1;

		/// <summary>
		/// The ID is kept so OnClickCallBack can use it later.
		/// </summary>
		public void Apply(int itemID) {
			m_ItemID = itemID;
			m_IconCloner.GetInst<ItemIconWithFrame>().Apply(itemID);
		}

		public void OnClickCallBack() {
			
			SingletonMonoBehaviour<GameSystem>.Inst.ItemDetailWindow.OpenItem(m_ItemID);
		}
	}
}
