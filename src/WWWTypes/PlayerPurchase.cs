/*
 * Purchase record whose fields match StoreProduct one for one, purchasedAt included; it holds data
 * only.
 */
using System;

namespace WWWTypes
{
	/// <summary>
	/// 購入履歴
	/// </summary>
	public class PlayerPurchase
	{
		public int id;
		public string sku;
		public string name;
		public string description;
		public long price;
		public long amount1;
		public long amount2;
		public int limitNum;
		public int linkId;
		public int uiPriority;
		public int uiType;
		public DateTime purchasedAt;
	}
}
