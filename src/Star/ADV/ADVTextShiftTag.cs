/*
 * A single tag for event_shift that adds nothing beyond its base class.
 */
namespace Star.ADV
{
	public class ADVTextShiftTag : ADVTextTag
	{
		public ADVTextShiftTag(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_shift, eTagType.Single)
		{
		}
	}
}
