/*
 * A range start tag that applies pose args[1] to character args[0]; the sprite loads
 * asynchronously and appears once UpdateApplyPose shows it.
 */
namespace Star.ADV
{
	public class ADVTextPoseTag : ADVTextTag
	{
		public ADVTextPoseTag(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_pose, eTagType.RangeStart)
		{
		}

		protected override void Exec(string[] args)
		{
			ADVStandPic pic = m_Player.StandPicManager.GetStandPic(args[0]);
			if (pic != null)
			{
				pic.ApplyPose(args[1]);
			}
		}
	}
}
