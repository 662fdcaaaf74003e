/*
 * The closing tag of the motion range; it has no Exec of its own.
 */
namespace Star.ADV
{
	public class ADVTextMotionTagEnd : ADVTextTag
	{
		public ADVTextMotionTagEnd(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_motion, eTagType.RangeEnd)
		{
		}
	}
}
