/*
 * Holds the text while a stand picture motion plays. Once the motion has stopped, or when execTag
 * is false, the tag is removed like any other tag.
 */
using System.Collections.Generic;
using Star.UI.ADV;

namespace Star.ADV
{
	/// <summary>
	/// 立ち絵のモーションが終わるまで文章送りを止める: 終わるまではタグを残して毎回読み直させる.
	/// </summary>
	public class ADVTextWaitMotionTag : ADVTextTag
	{
		public ADVTextWaitMotionTag(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_wait_motion, eTagType.RangeStart)
		{
		}

		public override bool Analyze(ref string text, ref int idx, ref List<ADVParser.EventType> evList, string tag, bool execTag, ADVCalcText calcTextObj, ref List<ADVParser.RubyData> rubyList)
		{
			if (execTag && m_Player.StandPicManager.IsPlayingMotion)
			{
				// Moves idx back to the tag's start without removing the tag, so the next analysis
				// meets this same tag again.
				idx -= tag.Length;
				return true;
			}
			RemoveTag(ref text, ref idx, tag);
			return false;
		}
	}
}
