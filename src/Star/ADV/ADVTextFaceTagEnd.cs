/*
 * The closing tag of the face range; it has no Exec of its own.
 */
namespace Star.ADV
{
	public class ADVTextFaceTagEnd : ADVTextTag
	{
		public ADVTextFaceTagEnd(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_face, eTagType.RangeEnd)
		{
		}
	}
}
