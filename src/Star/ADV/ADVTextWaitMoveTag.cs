/*
 * A single tag that stops the text while a stand picture moves. The tag stays in the text, with
 * idx at its start, until movement ends.
 */
using System.Collections.Generic;
using Star.UI.ADV;

namespace Star.ADV
{
	/// <summary>
	/// 立ち絵の移動が終わるまで文章送りを止める: 終わるまではタグを残して毎回読み直させる.
	/// </summary>
	public class ADVTextWaitMoveTag : ADVTextTag
	{
		public ADVTextWaitMoveTag(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_wait_move, eTagType.Single)
		{
		}

		public override bool Analyze(ref string text, ref int idx, ref List<ADVParser.EventType> evList, string tag, bool execTag, ADVCalcText calcTextObj, ref List<ADVParser.RubyData> rubyList)
		{
			if (execTag && m_Player.StandPicManager.IsMoving)
			{
				idx -= tag.Length;
				return true;
			}
			RemoveTag(ref text, ref idx, tag);
			return false;
		}
	}
}
