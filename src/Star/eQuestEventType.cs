namespace Star
{
	// 選択クエストの種類 (QuestManager.SelectQuest.m_EventType). イベントはイベント種別の値を使う.
	public enum eQuestEventType
	{
		STORY = -1,		// 通常(章)のクエスト.
	}
}
