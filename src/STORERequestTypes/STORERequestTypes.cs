namespace STORERequestTypes
{

	/// <summary>
	/// GetAll用引数
	/// </summary>
	public class GetAll
	{
		/// <summary>
		/// プラットフォーム(0=ios,1=andoroid)
		/// </summary>
		public int platform;

		/// <summary>
		/// 環境(0=本番,1=テスト)
		/// </summary>
		public int env;
	}

	/// <summary>
	/// PurchaseAppStore用引数
	/// </summary>
	public class PurchaseAppStore
	{
		/// <summary>
		/// 領収証データ(値はパックされた領収証データから取得)
		/// </summary>
		public string receipt;
	}

	/// <summary>
	/// PurchaseGooglePlay用引数
	/// </summary>
	public class PurchaseGooglePlay
	{
		/// <summary>
		/// 領収証データ
		/// </summary>
		public string receipt;

		/// <summary>
		/// 署名
		/// </summary>
		public string signature;
	}

	/// <summary>
	/// GetGooglePayload用引数
	/// </summary>
	public class GetGooglePayload
	{
		/// <summary>
		/// ストアID
		/// </summary>
		public int id;
	}

	/// <summary>
	/// GetApplePayload用引数
	/// </summary>
	public class GetApplePayload
	{
		/// <summary>
		/// ストアID,itunes connectで登録した消費アイテム
		/// </summary>
		public int id;
	}

	/// <summary>
	/// GetPurchaseLog用引数
	/// </summary>
	public class GetPurchaseLog
	{
	}
}
