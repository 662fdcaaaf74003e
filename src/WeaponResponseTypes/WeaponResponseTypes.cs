/*
 * Defines the full and partial weapon responses, which share one weapons array field. Each appends
 * that array's ToString() after the common text, or nothing when it is null.
 */
namespace WeaponResponseTypes
{
    public class Getall : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Weapon[] weapons;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (weapons != null)? weapons.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class Get : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Weapon[] weapons;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (weapons != null)? weapons.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
}
