/*
 * Defines town responses. Set appends the long town id, which always adds at least one digit.
 * GetAll appends its towns array when non-null, and Remove returns the common text unchanged.
 */
namespace TownResponseTypes
{
    public class Set : CommonResponseTypes.CommonResponse { 
    public long managedTownId;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += managedTownId.ToString();
			return tmp_str;
		}
		#endregion
	}
	public class GetAll : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerTown[] managedTowns;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (managedTowns != null)? managedTowns.ToString() : string.Empty;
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
