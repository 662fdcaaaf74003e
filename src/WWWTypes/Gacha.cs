/*
 * Data-only gacha definition with DateTime start and end fields and the remaining fields as plain
 * integers and strings.
 */
using System;

namespace WWWTypes
{
	/// <summary>
	/// ガチャ
	/// </summary>
	public class Gacha
	{
		public int id;
		public string name;
		public int type;
		public string bannerId;
		public string webViewUrl;
		public DateTime startAt;
		public DateTime endAt;
		public int gem1;
		public int gem10;
		public int first10;
		public int unlimitedGem;
		public int itemId;
		public int itemAmount;
		public int box2Type;
		public int box2Limit;
	}
}
