/*
 * Adds a dictionary extension that stores a value under a key through the indexer, adding it or
 * overwriting it.
 */
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// Dictionaryの拡張
	/// </summary>
	public static class Dictionary_Ext
	{
		/// <summary>キーが無ければ追加、あれば値を置き換える</summary>
		public static void AddOrReplace<TKey, TValue>(this Dictionary<TKey, TValue> self, TKey key, TValue value)
		{
			self[key] = value;
		}
	}
}
