namespace Star
{
	/// <summary>
	/// クエスト中ADV開始条件.
	/// </summary>
	public enum eQuestADVTriggerType
	{
		/// <summary>
		/// イベントクエストの種別.
		/// </summary>
		EventQuestType,
	}
}
