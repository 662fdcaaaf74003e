/*
 * Stable in-place sort for lists, built as an insertion sort.
 */
using System;
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// 並び替え
	/// </summary>
	public static class Sort
	{
		/// <summary>安定ソート: 比較で等しい要素は元の順序を保つ</summary>
		public static void StableSort<T>(List<T> list, Comparison<T> comparison)
		{
			List<T> sorted = new List<T>(list.Count);
			for (int i = 0; i < list.Count; i++)
			{
				// 挿入位置は等しい要素の後ろ
				int pos = sorted.Count;
				// Steps back only past strictly greater elements. [b1, a, b2] with a < b becomes
				// [a, b1, b2], keeping b1 before b2; the cost grows with the square of the count.
				while (pos > 0 && comparison(sorted[pos - 1], list[i]) > 0)
				{
					pos--;
				}
				sorted.Insert(pos, list[i]);
			}
			list.Clear();
			list.AddRange(sorted);
		}
	}
}
