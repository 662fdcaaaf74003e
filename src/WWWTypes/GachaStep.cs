/*
 * Data-only step-up gacha with a DateTime period, an integer steps field and a GachaOneStep array.
 */
using System;

namespace WWWTypes
{
	/// <summary>
	/// ステップアップガチャ
	/// </summary>
	public class GachaStep
	{
		public int id;
		public string name;
		public string bannerId;
		public string webViewUrl;
		public DateTime startAt;
		public DateTime endAt;
		public int steps;
		public int reset;
		public GachaOneStep[] gachaSteps;
	}
}
