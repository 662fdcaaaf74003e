namespace AppRequestTypes
{

	/// <summary>
	/// Health用引数
	/// </summary>
	public class Health
	{
	}

	/// <summary>
	/// Versionget用引数
	/// </summary>
	public class Versionget
	{
		//現在設定されているプラットフォーム
		public int platform;

		/// <summary>
		/// アプリのバージョン
		/// </summary>
		public string version;
	}
}
