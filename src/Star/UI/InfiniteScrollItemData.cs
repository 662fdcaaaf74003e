namespace Star.UI
{
	using UnityEngine;
	/// <summary>
	/// 無限スクロールアイテムデータ.
	/// </summary>
	public class InfiniteScrollItemData
	{
	}
}
