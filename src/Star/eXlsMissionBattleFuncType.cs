/*
 * Three battle mission functions numbered 0 to 2.
 */
namespace Star
{
	public enum eXlsMissionBattleFuncType
	{
		QuestPlay = 0,
		QuestClear,
		EventQuestClear,
	}
}
