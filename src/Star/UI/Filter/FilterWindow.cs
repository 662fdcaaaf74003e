namespace Star.UI.Filter
{
	/// <summary>
	/// 絞り込み画面の項目の作り方.
	/// </summary>
	public class FilterWindow
	{
		public enum eCellMode
		{
			/// <summary>一つだけ選ぶ. 全てボタンなし.</summary>
			Filter,
			/// <summary>全てボタン付きで, 選べるのは一つ.</summary>
			FilterSingleSelect,
		}
	}
}
