/*
 * Defines the room object responses, each extending CommonResponse and appending its non-null
 * fields after the base text. The id lists are single strings and are appended as-is. The object
 * lists are arrays, so they add their type name.
 */
namespace RoomObjectResponseTypes
{
    public class Add : CommonResponseTypes.CommonResponse { 
    /// <summary>
    /// managedRoomObjectIds is a single string, not an array, so ToMessage appends its text
    /// unchanged.
    /// </summary>
    public string managedRoomObjectIds;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (managedRoomObjectIds != null)? managedRoomObjectIds.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// The order is the id string, then the object array, then the player.
	/// </summary>
	public class Buy : CommonResponseTypes.CommonResponse { 
    public string managedRoomObjectIds;
    public WWWTypes.PlayerRoomObject[] managedRoomObjects;
    public WWWTypes.Player player;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (managedRoomObjectIds != null)? managedRoomObjectIds.ToString() : string.Empty;
			tmp_str += (managedRoomObjects != null)? managedRoomObjects.ToString() : string.Empty;
			tmp_str += (player != null)? player.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class GetAll : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerRoomObject[] managedRoomObjects;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (managedRoomObjects != null)? managedRoomObjects.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Carries nothing extra, so the message equals the base text.
	/// </summary>
	public class Remove : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// The object array is appended before the player, which is the reverse of the player-first
	/// order in Weaponsale.
	/// </summary>
	public class Sale : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerRoomObject[] managedRoomObjects;
    public WWWTypes.Player player;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (managedRoomObjects != null)? managedRoomObjects.ToString() : string.Empty;
			tmp_str += (player != null)? player.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Uses RoomObject elements, not the PlayerRoomObject elements of the other list responses
	/// here.
	/// </summary>
	public class GetList : CommonResponseTypes.CommonResponse { 
    public WWWTypes.RoomObject[] roomObjects;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (roomObjects != null)? roomObjects.ToString() : string.Empty;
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
}
