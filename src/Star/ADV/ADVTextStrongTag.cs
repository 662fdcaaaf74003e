/*
 * Replaces the tag with a size tag, records the strong event in evList, and returns false.
 */
using System.Collections.Generic;
using Star.UI.ADV;

namespace Star.ADV
{
	/// <summary>
	/// 強調: 文字を1.5倍の大きさにする. 閉じタグで元に戻す.
	/// </summary>
	public class ADVTextStrongTag : ADVTextTag
	{
		public ADVTextStrongTag(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_strong, eTagType.RangeStart)
		{
		}

		public override bool Analyze(ref string text, ref int idx, ref List<ADVParser.EventType> evList, string tag, bool execTag, ADVCalcText calcTextObj, ref List<ADVParser.RubyData> rubyList)
		{
			// The size is the default font size times 1.5, truncated: 30 gives 45 and 25 gives 37.
			ReplaceTag(ref text, ref idx, tag, "<size=" + (int)(m_Parser.GetTalkWindow().DefaultFontSize * 1.5f) + ">");
			evList.Add(GetEventType());
			return false;
		}
	}
}
