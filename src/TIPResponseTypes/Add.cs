/*
 * Adds no fields to the common response, so ToMessage returns the base text unchanged.
 */
namespace TIPResponseTypes
{
    public class Add : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
}
