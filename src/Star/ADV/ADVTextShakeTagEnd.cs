/*
 * The closing tag of the shake range; it has no Exec of its own.
 */
namespace Star.ADV
{
	public class ADVTextShakeTagEnd : ADVTextTag
	{
		public ADVTextShakeTagEnd(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_shake, eTagType.RangeEnd)
		{
		}
	}
}
