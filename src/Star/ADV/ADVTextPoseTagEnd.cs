/*
 * The closing tag of the pose range; it has no Exec of its own.
 */
namespace Star.ADV
{
	public class ADVTextPoseTagEnd : ADVTextTag
	{
		public ADVTextPoseTagEnd(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_pose, eTagType.RangeEnd)
		{
		}
	}
}
