namespace TownFacilityRequestTypes
{

	/// <summary>
	/// Add用引数
	/// </summary>
	public class Add
	{
		/// <summary>
		/// 拠点施設ID
		/// </summary>
		public string facilityId;

		/// <summary>
		/// アイテムの個数
		/// </summary>
		public string amount;
	}

	/// <summary>
	/// Buyall用引数
	/// </summary>
	public class Buyall
	{
		/// <summary>
		/// 拠点施設購入情報
		/// </summary>
		public WWWTypes.TownFacilityBuyState[] townFacilityBuyStates;
	}

	/// <summary>
	/// Buildpointset用引数
	/// </summary>
	public class Buildpointset
	{
		/// <summary>
		/// 管理拠点施設ID
		/// </summary>
		public long managedTownFacilityId;

		/// <summary>
		/// 工房INDEX
		/// </summary>
		public int buildPointIndex;

		/// <summary>
		/// open状態
		/// </summary>
		public int openState;

		/// <summary>
		/// 工房作成時間
		/// </summary>
		public long buildTime;

		/// <summary>
		/// 選択された工房のアクションNO
		/// </summary>
		public int actionNo;
	}

	/// <summary>
	/// Buildpointsetall用引数
	/// </summary>
	public class Buildpointsetall
	{
		/// <summary>
		/// 施設状態変更情報
		/// </summary>
		public WWWTypes.TownFacilitySetState[] townFacilitySetStates;
	}

	/// <summary>
	/// Buildpointremove用引数
	/// </summary>
	public class Buildpointremove
	{
		/// <summary>
		/// 管理拠点施設ID
		/// </summary>
		public long managedTownFacilityId;

		/// <summary>
		/// open状態
		/// </summary>
		public int openState;
	}

	/// <summary>
	/// Preparelevelup用引数
	/// </summary>
	public class Preparelevelup
	{
		/// <summary>
		/// 管理拠点施設ID
		/// </summary>
		public long managedTownFacilityId;

		/// <summary>
		/// レベルアップする次のレベル
		/// </summary>
		public int nextLevel;

		/// <summary>
		/// open状態
		/// </summary>
		public int openState;

		/// <summary>
		/// レベルアップを開始した時間
		/// </summary>
		public long buildTime;
	}

	/// <summary>
	/// Levelup用引数
	/// </summary>
	public class Levelup
	{
		/// <summary>
		/// 管理拠点施設ID
		/// </summary>
		public long managedTownFacilityId;

		/// <summary>
		/// レベルアップする次のレベル
		/// </summary>
		public int nextLevel;

		/// <summary>
		/// open状態
		/// </summary>
		public int openState;

		/// <summary>
		/// 開始時刻
		/// </summary>
		public long actionTime;
	}

	/// <summary>
	/// Gemlevelup用引数
	/// </summary>
	public class Gemlevelup
	{
		/// <summary>
		/// 管理拠点施設ID
		/// </summary>
		public long managedTownFacilityId;

		/// <summary>
		/// レベルアップする次のレベル
		/// </summary>
		public int nextLevel;

		/// <summary>
		/// open状態
		/// </summary>
		public int openState;

		/// <summary>
		/// 開始時刻
		/// </summary>
		public long actionTime;

		/// <summary>
		/// 残り時間
		/// </summary>
		public long remainingTime;
	}

	/// <summary>
	/// Itemup用引数
	/// </summary>
	public class Itemup
	{
		/// <summary>
		/// 管理拠点施設ID
		/// </summary>
		public long managedTownFacilityId;

		/// <summary>
		/// 施設アイテムNO
		/// </summary>
		public int itemNo;

		/// <summary>
		/// 個数
		/// </summary>
		public int amount;

		/// <summary>
		/// 開始時刻
		/// </summary>
		public long actionTime;
	}

	/// <summary>
	/// GetAll用引数
	/// </summary>
	public class GetAll
	{
	}

	/// <summary>
	/// SetState用引数
	/// </summary>
	public class SetState
	{
		/// <summary>
		/// 管理拠点施設ID
		/// </summary>
		public long managedTownFacilityId;

		/// <summary>
		/// open状態
		/// </summary>
		public int openState;
	}

	/// <summary>
	/// Sale用引数
	/// </summary>
	public class Sale
	{
		/// <summary>
		/// 管理拠点施設ID
		/// </summary>
		public string managedTownFacilityId;
	}

	/// <summary>
	/// Limitadd用引数
	/// </summary>
	public class Limitadd
	{
		/// <summary>
		/// 追加する数
		/// </summary>
		public int num;
	}

	/// <summary>
	/// Remove用引数
	/// </summary>
	public class Remove
	{
		/// <summary>
		/// 管理拠点施設ID
		/// </summary>
		public long managedTownFacilityId;
	}
}
