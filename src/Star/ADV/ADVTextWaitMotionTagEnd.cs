/*
 * Closes a wait-motion range using only the base strip-and-Exec step, whose Exec does nothing.
 */
namespace Star.ADV
{
	public class ADVTextWaitMotionTagEnd : ADVTextTag
	{
		public ADVTextWaitMotionTagEnd(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_wait_motion, eTagType.RangeEnd)
		{
		}
	}
}
