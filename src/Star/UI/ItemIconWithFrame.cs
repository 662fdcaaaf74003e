/*
 * Combines an item icon with a rarity star display. Both are cleared for -1; otherwise they are
 * set from the item ID and the item's rarity in the master list.
 */
namespace Star.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	public class ItemIconWithFrame : MonoBehaviour {
		//-----------------------
		[SerializeField]
		private ItemIcon m_Icon;
		[SerializeField]
		private RareStar m_RareStar = null;
		//-----------------------


		public void Apply(int itemID) {
			if(itemID == -1){
				m_Icon.Destroy();
				m_RareStar.Apply(eRare.None);
			}
			else{
				m_Icon.Apply(itemID);
				// The rarity value from the item list is cast directly to eRare.
				m_RareStar.Apply((eRare)SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.GetParam(itemID).m_Rare);
			}
		}

		public void Destroy() {
			if(m_Icon != null){
				m_Icon.Destroy();
			}
		}

		/// <summary>
		/// アイテムのアイコン表示切り替え
		/// アイテムを使用するシーン(EditTop等)で、所持数不足により
		/// 表示を切りたいとき用
		/// </summary>
		/// <param name="flg"></param>
		public void SetEnableRenderItemIcon(bool flg)
		{
			// Hides only the icon object; the rarity star stays visible.
			m_Icon.gameObject.SetActive(flg);
		}
	}
}
