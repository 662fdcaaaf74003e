/*
 * Starts a ruby range: it strips the tag, then stores the reading from the tag's first argument
 * and the position where the base text begins, for ADVTextRubyTagEnd to pick up.
 */
using System.Collections.Generic;
using Star.UI.ADV;

namespace Star.ADV
{
	/// <summary>
	/// &lt;ruby=かな&gt;漢字&lt;/ruby&gt;: 開始位置とかなを閉じタグまで覚えておく.
	/// </summary>
	public class ADVTextRubyTag : ADVTextTag
	{
		/// <summary>
		/// These fields are static, so only one ruby can be open at a time; a second start before
		/// an end overwrites the first.
		/// </summary>
		public static string s_RubyText;
		public static UnityEngine.Vector2 s_StartPos;

		public ADVTextRubyTag(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_ruby, eTagType.RangeStart)
		{
		}

		public override bool Analyze(ref string text, ref int idx, ref List<ADVParser.EventType> evList, string tag, bool execTag, ADVCalcText calcTextObj, ref List<ADVParser.RubyData> rubyList)
		{
			RemoveTag(ref text, ref idx, tag);
			s_RubyText = GetArgs(tag)[0];
			s_StartPos = calcTextObj.CalcLastPosition(text.Substring(0, idx));
			return false;
		}

		public static void Clear()
		{
			s_RubyText = null;
		}
	}
}
