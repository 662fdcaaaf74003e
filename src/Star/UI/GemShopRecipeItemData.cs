/*
 * Holds one product row for the gem shop scroll list and forwards clicks on that row to a callback
 * with the row's id.
 */
namespace Star.UI {
	/// <summary>
	/// ジェムレシピのアイテムデータ.
	/// </summary>
	public class GemShopRecipeItemData : ScrollItemData {
		/// <summary>
		/// ID.
		/// </summary>
		public int m_Id;

		/// <summary>
		/// タイトル.
		/// </summary>
		public string m_Title;

		/// <summary>
		/// 詳細.
		/// </summary>
		public string m_Detail;

		/// <summary>
		/// 数.
		/// </summary>
		public string m_Amount;

		public StoreDefine.eUIType m_UIType;

		//------------------------------------------------------------.
		private System.Action<int> OnClickCallBack = null;

		//------------------------------------------------------------.
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GemShopRecipeItemData(int id, string title, string detail, long amount, StoreDefine.eUIType uiType, System.Action<int> onClick) {
			this.OnClickCallBack = onClick;
			this.m_Id = id;
			this.m_Title = title;
			this.m_Detail  = detail;
			this.m_UIType = uiType;
			// The amount becomes display text only once, here: MoneyValueToString formats the
			// number, and the result is placed into the GemShopAmount common text.
			this.m_Amount  = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.GemShopAmount, UIUtility.MoneyValueToString(amount));
		}


		/// <summary>
		/// アイテムが押された時の呼び出し関数.
		/// </summary>
		public override void OnClickItemCallBack() {
			// Passes this row's m_Id, which GemShopUI's click handler raises as OnRequestPurchase.
			Action_Ext.Call(this.OnClickCallBack, this.m_Id);
		}
	}
}
