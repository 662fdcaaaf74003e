/*
 * The closing tag stops every sound effect that is playing, not only the one its start tag began.
 */
namespace Star.ADV
{
	public class ADVTextSeTagEnd : ADVTextTag
	{
		public ADVTextSeTagEnd(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_se, eTagType.RangeEnd)
		{
		}

		protected override void Exec(string[] args)
		{
			m_Player.SoundManager.StopAllSE();
		}
	}
}
