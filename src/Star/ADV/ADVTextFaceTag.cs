/*
 * A range start tag that applies face args[1] to character args[0], and does nothing when that
 * character has no stand picture.
 */
namespace Star.ADV
{
	public class ADVTextFaceTag : ADVTextTag
	{
		public ADVTextFaceTag(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_face, eTagType.RangeStart)
		{
		}

		protected override void Exec(string[] args)
		{
			ADVStandPic pic = m_Player.StandPicManager.GetStandPic(args[0]);
			if (pic != null)
			{
				pic.ApplyFace(args[1]);
			}
		}
	}
}
