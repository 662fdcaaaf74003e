namespace Star
{
	/// <summary>
	/// キャラのレアリティの絞り込み. 並びは eRare と同じ.
	/// </summary>
	public enum eCharaRareType
	{
		Star1,
		Star2,
		Star3,
		Star4,
		Star5,
		MAX,
	}
}
