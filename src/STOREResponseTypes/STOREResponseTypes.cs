/*
 * Defines store responses that append their fields after the common response text. Product and
 * purchase lists are arrays and add their type names. Payloads are strings and are appended
 * verbatim. monthlyAmount and availableBalance are longs and are always appended as digits.
 */
namespace STOREResponseTypes
{
    public class GetAll : CommonResponseTypes.CommonResponse { 
    public WWWTypes.StoreProduct[] products;
    public long monthlyAmount;
    public long availableBalance;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (products != null)? products.ToString() : string.Empty;
			// The two amounts run together. For example, null products with monthlyAmount 1200 and
			// availableBalance 800 appends 1200800.
			tmp_str += monthlyAmount.ToString();
			tmp_str += availableBalance.ToString();
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// PurchaseGooglePlay below has the same three fields in the same order: player, purchased,
	/// then products.
	/// </summary>
	public class PurchaseAppStore : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Player player;
    public WWWTypes.StoreProduct[] purchased;
    public WWWTypes.StoreProduct[] products;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (player != null)? player.ToString() : string.Empty;
			tmp_str += (purchased != null)? purchased.ToString() : string.Empty;
			tmp_str += (products != null)? products.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class PurchaseGooglePlay : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Player player;
    public WWWTypes.StoreProduct[] purchased;
    public WWWTypes.StoreProduct[] products;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (player != null)? player.ToString() : string.Empty;
			tmp_str += (purchased != null)? purchased.ToString() : string.Empty;
			tmp_str += (products != null)? products.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class GetGooglePayload : CommonResponseTypes.CommonResponse { 
    /// <summary>
    /// payload is a string, so a non-null value is appended exactly as received, ahead of the two
    /// amounts.
    /// </summary>
    public string payload;
    public long monthlyAmount;
    public long availableBalance;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (payload != null)? payload.ToString() : string.Empty;
			tmp_str += monthlyAmount.ToString();
			tmp_str += availableBalance.ToString();
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Same layout as GetGooglePayload.
	/// </summary>
	public class GetApplePayload : CommonResponseTypes.CommonResponse { 
    public string payload;
    public long monthlyAmount;
    public long availableBalance;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (payload != null)? payload.ToString() : string.Empty;
			tmp_str += monthlyAmount.ToString();
			tmp_str += availableBalance.ToString();
			return tmp_str;
		}
		#endregion
	}
	public class GetPurchaseLog : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerPurchase[] purchases;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (purchases != null)? purchases.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
}
