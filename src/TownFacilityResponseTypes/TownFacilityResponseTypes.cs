/*
 * Defines the town facility responses, each extending CommonResponse and appending its non-null
 * fields after base.ToMessage() with no separator. The id lists are single strings appended
 * verbatim, and facility and item lists are arrays that add their type names. Several classes
 * carry only the player, and Buildpointremove, Levelup, SetState and Remove add nothing. The field
 * order differs between classes, so identical fields can appear in a different position in the
 * message.
 */
namespace TownFacilityResponseTypes
{
    public class Add : CommonResponseTypes.CommonResponse { 
    /// <summary>
    /// A single string of ids that is appended as-is when it is not null.
    /// </summary>
    public string managedTownFacilityIds;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (managedTownFacilityIds != null)? managedTownFacilityIds.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// The id string is appended before the player.
	/// </summary>
	public class Buyall : CommonResponseTypes.CommonResponse { 
    public string managedTownFacilityIds;
    public WWWTypes.Player player;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (managedTownFacilityIds != null)? managedTownFacilityIds.ToString() : string.Empty;
			tmp_str += (player != null)? player.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Buildpointsetall, Preparelevelup, Gemlevelup and Limitadd share this player-only shape, so
	/// their messages cannot be told apart by content alone.
	/// </summary>
	public class Buildpointset : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Player player;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (player != null)? player.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class Buildpointsetall : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Player player;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (player != null)? player.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class Buildpointremove : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	public class Preparelevelup : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Player player;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (player != null)? player.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Unlike Preparelevelup, this returns no player, only the common response text.
	/// </summary>
	public class Levelup : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	public class Gemlevelup : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Player player;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (player != null)? player.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// The player is appended before the item summary, the same order as Itemsale and Staminaadd.
	/// </summary>
	public class Itemup : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Player player;
    public WWWTypes.PlayerItemSummary[] itemSummary;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (player != null)? player.ToString() : string.Empty;
			tmp_str += (itemSummary != null)? itemSummary.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class GetAll : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerTownFacility[] managedTownFacilities;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (managedTownFacilities != null)? managedTownFacilities.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class SetState : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// The facility array is appended before the player, matching RoomObjectResponseTypes.Sale.
	/// </summary>
	public class Sale : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerTownFacility[] managedTownFacilities;
    public WWWTypes.Player player;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (managedTownFacilities != null)? managedTownFacilities.ToString() : string.Empty;
			tmp_str += (player != null)? player.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class Limitadd : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Player player;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (player != null)? player.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class Remove : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
}
