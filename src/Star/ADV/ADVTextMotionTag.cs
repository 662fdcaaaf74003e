/*
 * A range start tag that starts the hop motion of character args[0]; unknown characters are
 * ignored.
 */
namespace Star.ADV
{
	public class ADVTextMotionTag : ADVTextTag
	{
		public ADVTextMotionTag(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_motion, eTagType.RangeStart)
		{
		}

		protected override void Exec(string[] args)
		{
			ADVStandPic pic = m_Player.StandPicManager.GetStandPic(args[0]);
			if (pic != null)
			{
				pic.PlayMotion();
			}
		}
	}
}
