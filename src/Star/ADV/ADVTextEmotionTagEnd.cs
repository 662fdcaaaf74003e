/*
 * The closing tag of the emotion range; it adds no behaviour of its own.
 */
namespace Star.ADV
{
	public class ADVTextEmotionTagEnd : ADVTextTag
	{
		public ADVTextEmotionTagEnd(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_emo, eTagType.RangeEnd)
		{
		}
	}
}
