/*
 * Holds HUD message content IDs; the only one defined is fixed at 3.
 */
namespace Star
{
	public static class HudMessageDefine
	{
		/// <summary>町のオブジェクトキャッシュでの吹き出しの番号(eTownObjectTypeの続き)</summary>
		public enum eContentID
		{
			Useful = 3,
		}
	}
}
