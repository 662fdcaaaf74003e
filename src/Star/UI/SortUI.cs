namespace Star.UI
{
	/// <summary>
	/// 並び替え画面. 決定で呼び出し元の処理を実行して閉じる.
	/// </summary>
	public class SortUI : FilterSortUIBase<UISettings.eUsingType_Sort>
	{
	}
}
