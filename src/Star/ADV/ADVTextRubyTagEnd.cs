/*
 * Closes a ruby range. After stripping the tag, it builds a RubyData from the stored reading, the
 * stored start position and the position after the base text, adds it to rubyList, and clears the
 * open ruby.
 */
using System.Collections.Generic;
using Star.UI.ADV;

namespace Star.ADV
{
	public class ADVTextRubyTagEnd : ADVTextTag
	{
		public ADVTextRubyTagEnd(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_ruby, eTagType.RangeEnd)
		{
		}

		public override bool Analyze(ref string text, ref int idx, ref List<ADVParser.EventType> evList, string tag, bool execTag, ADVCalcText calcTextObj, ref List<ADVParser.RubyData> rubyList)
		{
			RemoveTag(ref text, ref idx, tag);
			// An end tag with no open ruby is only stripped.
			if (ADVTextRubyTag.s_RubyText != null)
			{
				UnityEngine.UI.Text textObj;
				UnityEngine.Vector2 endPos = calcTextObj.CalcLastPosition(text.Substring(0, idx), out textObj);
				ADVParser.RubyData ruby = new ADVParser.RubyData();
				ruby.Set(ADVTextRubyTag.s_RubyText, ADVTextRubyTag.s_StartPos, endPos, textObj);
				rubyList.Add(ruby);
				ADVTextRubyTag.Clear();
			}
			return false;
		}
	}
}
