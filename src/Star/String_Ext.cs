/*
 * Wraps log strings in Unity rich-text color tags; a null string gives an empty colored span,
 * because concatenation treats null as empty.
 */
namespace Star
{
	/// <summary>
	/// ログ用に文字列へ色付けのタグを付ける
	/// </summary>
	public static class String_Ext
	{
		public static string Green(this string self)
		{
			return "<color=green>" + self + "</color>";
		}

		public static string Cyan(this string self)
		{
			return "<color=cyan>" + self + "</color>";
		}
	}
}
