/*
 * Holds two chapter list responses that append their chapters array after the common response
 * text. Get uses QuestChapter elements while GetAll uses QuestChapterArray elements.
 */
namespace QuestChapterResponseTypes
{
    public class Get : CommonResponseTypes.CommonResponse { 
    public WWWTypes.QuestChapter[] chapters;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (chapters != null)? chapters.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class GetAll : CommonResponseTypes.CommonResponse { 
    public WWWTypes.QuestChapterArray[] chapters;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (chapters != null)? chapters.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
}
