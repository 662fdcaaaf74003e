/*
 * A range start tag that plays sound effect cue args[0] through the player's sound manager.
 */
namespace Star.ADV
{
	public class ADVTextSeTag : ADVTextTag
	{
		public ADVTextSeTag(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_se, eTagType.RangeStart)
		{
		}

		protected override void Exec(string[] args)
		{
			m_Player.SoundManager.PlaySE(args[0]);
		}
	}
}
