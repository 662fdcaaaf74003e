/*
 * Carries quest and event-quest arrays, and ToMessage appends each non-null array's ToString()
 * after the common text, with quests before eventQuests.
 */
namespace QuestResponseTypes
{
    public class Getall : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Quest[] quests;
    public WWWTypes.EventQuest[] eventQuests;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (quests != null)? quests.ToString() : string.Empty;
			tmp_str += (eventQuests != null)? eventQuests.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
}
