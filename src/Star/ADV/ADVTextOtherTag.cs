/*
 * Keeps the markup in the text, since Analyze removes nothing. A start tag only appends its event
 * type to evList, an end tag adds nothing, and both return false.
 */
using System.Collections.Generic;
using Star.UI.ADV;

namespace Star.ADV
{
	/// <summary>
	/// color, size, b, i: そのまま文字の装飾タグとして残す. 開いているものは途中表示でも閉じられるよう記録する.
	/// </summary>
	public class ADVTextOtherTag : ADVTextTag
	{
		/// <summary>
		/// isEndTag alone decides between RangeEnd and RangeStart.
		/// </summary>
		public ADVTextOtherTag(ADVPlayer player, ADVParser parser, ADVParser.EventType eventType, bool isEndTag) : base(player, parser, eventType, isEndTag ? eTagType.RangeEnd : eTagType.RangeStart)
		{
		}

		public override bool Analyze(ref string text, ref int idx, ref List<ADVParser.EventType> evList, string tag, bool execTag, ADVCalcText calcTextObj, ref List<ADVParser.RubyData> rubyList)
		{
			if (GetTagType() == eTagType.RangeStart)
			{
				evList.Add(GetEventType());
			}
			return false;
		}
	}
}
