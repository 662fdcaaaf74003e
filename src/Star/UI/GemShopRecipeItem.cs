/*
 * Binds one gem product row: ApplyData copies the title, detail and preformatted amount text from
 * its GemShopRecipeItemData into the labels, and it shows the special marker for every UI type
 * except Normal.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI {
	/// <summary>
	/// ジェムショップのスクロールアイテム.
	/// </summary>
	public class GemShopRecipeItem : ScrollItemIcon {
		//---------------------------------------------------------------------.
		// メンバ変数.
		//---------------------------------------------------------------------.
		[SerializeField]
		private Text m_TitleNameText = null;

		[SerializeField]
		private GameObject m_SpecialObj = null;

		[SerializeField]
		private Text m_DetailText = null;

		[SerializeField]
		private Text m_AmountText = null;

		//---------------------------------------------------------------------.
		// 関数.
		//---------------------------------------------------------------------.
		protected override void ApplyData() {
			// The cast throws if this scroll item was given any other data type.
			GemShopRecipeItemData data = (GemShopRecipeItemData)this.m_Data;
			this.m_TitleNameText.text = data.m_Title;
			this.m_DetailText.text = data.m_Detail;
			this.m_AmountText.text = data.m_Amount;
			this.m_SpecialObj.SetActive(data.m_UIType != StoreDefine.eUIType.Normal);
		}
	}
}
