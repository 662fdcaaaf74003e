/*
 * Defines support-character responses. Set and Setname add nothing to the common message, while
 * GetAll appends its supportCharacters array when it is non-null.
 */
namespace SupportcharacterResponseTypes
{
    public class Set : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	public class Setname : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	public class GetAll : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerSupport[] supportCharacters;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (supportCharacters != null)? supportCharacters.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
}
