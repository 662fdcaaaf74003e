/*
 * Strips the page tag. When execTag is set, it gives the text before the tag to the talk window as
 * a new page and returns true; otherwise it returns false.
 */
using System.Collections.Generic;
using Star.UI.ADV;

namespace Star.ADV
{
	/// <summary>
	/// 改ページ: ここまでの文章を1ページとしてタップ待ちにする.
	/// </summary>
	public class ADVTextPageTag : ADVTextTag
	{
		public ADVTextPageTag(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_page, eTagType.Single)
		{
		}

		public override bool Analyze(ref string text, ref int idx, ref List<ADVParser.EventType> evList, string tag, bool execTag, ADVCalcText calcTextObj, ref List<ADVParser.RubyData> rubyList)
		{
			RemoveTag(ref text, ref idx, tag);
			if (execTag)
			{
				m_Parser.GetTalkWindow().NewPage(text.Substring(0, idx));
				return true;
			}
			return false;
		}
	}
}
