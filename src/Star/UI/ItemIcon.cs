/*
 * Loads an item icon asynchronously when the item ID changes and blanks the image until it loads;
 * -1 releases it through Destroy, which resets the stored ID.
 */
namespace Star.UI {
	using UnityEngine;
	using UnityEngine.UI;

	public class ItemIcon : ASyncImage {
		protected int m_ItemID = -1;

		public void Apply(int itemID) {
			if (m_ItemID != itemID) {
				Apply();

				if (itemID != -1) {
					m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncItemIcon(itemID);

					m_Image.enabled = false; // ロード中に表示が残るのを避ける
					m_Image.sprite = null; // ロード中に表示が残るのを避ける
				} else {
					Destroy();
				}

				m_ItemID = itemID;
			}
		}

		public override void Destroy() {
			base.Destroy();
			m_ItemID = -1;
		}
	}
}
