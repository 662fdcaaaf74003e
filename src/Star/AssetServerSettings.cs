/*
 * Returns the assigned URL, or the game server URL plus "assets/" while it is unset or set back to
 * null.
 */
using Galvitia;

namespace Star
{
	/// <summary>
	/// アセットサーバーのURL設定 (末尾は"/")。未設定ならゲームサーバーの"assets/"を指す
	/// </summary>
	public static class AssetServerSettings
	{
		private static string s_AssetServerURL;

		public static string assetServerURL
		{
			get { return s_AssetServerURL ?? (ProjDepend.SERVER_URL + "assets/"); }
			set { s_AssetServerURL = value; }
		}
	}
}
