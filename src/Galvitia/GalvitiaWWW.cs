using System.Collections.Generic;

namespace Galvitia
{
	/// <summary>
	/// Headers that every API request carries (added by the game, e.g. "X-STAR-AB").
	/// </summary>
	public static class GalvitiaWWW
	{
		public static Dictionary<string, string> HttpHeaderCommon = new Dictionary<string, string>();
	}
}
