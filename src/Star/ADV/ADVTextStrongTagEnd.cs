/*
 * Closes a strong-text range by swapping the tag for a "</size>" rich-text close tag in the text
 * itself; it never runs Exec and always lets text continue.
 */
using System.Collections.Generic;
using Star.UI.ADV;

namespace Star.ADV
{
	public class ADVTextStrongTagEnd : ADVTextTag
	{
		public ADVTextStrongTagEnd(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_strong, eTagType.RangeEnd)
		{
		}

		public override bool Analyze(ref string text, ref int idx, ref List<ADVParser.EventType> evList, string tag, bool execTag, ADVCalcText calcTextObj, ref List<ADVParser.RubyData> rubyList)
		{
			ReplaceTag(ref text, ref idx, tag, "</size>");
			return false;
		}
	}
}
