namespace Star.UI
{
	/// <summary>
	/// 絞り込み画面. 決定で呼び出し元の処理を実行して閉じる.
	/// </summary>
	public class FilterUI : FilterSortUIBase<UISettings.eUsingType_Filter>
	{
	}
}
