namespace Star
{
	/// <summary>
	/// コピーした文字列 (ユーザーコードのコピー用). 端末のクリップボードの代わりにここに持つ.
	/// </summary>
	public static class Clipboard
	{
		public static string value { get; set; }
	}
}
