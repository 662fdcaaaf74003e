/*
 * Defines the room responses. Set and Getactiveroom append a long room id, GetAll appends the
 * rooms array, and Remove and Setactiveroom return the base text unchanged.
 */
namespace RoomResponseTypes
{
    public class Set : CommonResponseTypes.CommonResponse { 
    public long managedRoomId;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			// The id is a value type and is always appended. An id of 0 yields the base text
			// followed by 0.
			tmp_str += managedRoomId.ToString();
			return tmp_str;
		}
		#endregion
	}
	public class GetAll : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerRoom[] managedRooms;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (managedRooms != null)? managedRooms.ToString() : string.Empty;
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
	public class Setactiveroom : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Same shape as Set, so both responses produce identical message text for the same id.
	/// </summary>
	public class Getactiveroom : CommonResponseTypes.CommonResponse { 
    public long managedRoomId;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += managedRoomId.ToString();
			return tmp_str;
		}
		#endregion
	}
}
