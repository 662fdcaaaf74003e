/*
 * The tag is always removed, so each wait happens once. A missing or bad seconds argument gives a
 * 0 second wait, and with the tap flag set the text runs straight on.
 */
using System.Collections.Generic;
using Star.UI.ADV;

namespace Star.ADV
{
	/// <summary>
	/// &lt;wait=秒&gt;: 文章送りを止めて待つ. タップで飛ばした後は待たない.
	/// </summary>
	public class ADVTextWaitTag : ADVTextTag
	{
		public ADVTextWaitTag(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_wait, eTagType.RangeStart)
		{
		}

		public override bool Analyze(ref string text, ref int idx, ref List<ADVParser.EventType> evList, string tag, bool execTag, ADVCalcText calcTextObj, ref List<ADVParser.RubyData> rubyList)
		{
			RemoveTag(ref text, ref idx, tag);
			if (execTag && !m_IsTapWaitWithTap)
			{
				m_Parser.GetTalkWindow().SetWait(ToFloat(GetArgs(tag), 0, 0f));
				return true;
			}
			return false;
		}
	}
}
