/*
 * Closes a wait range; the tag is only stripped, with no effect.
 */
namespace Star.ADV
{
	public class ADVTextWaitTagEnd : ADVTextTag
	{
		public ADVTextWaitTagEnd(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_wait, eTagType.RangeEnd)
		{
		}
	}
}
