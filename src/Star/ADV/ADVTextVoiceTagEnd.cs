/*
 * Closes a voice range; when executed, it stops every voice the player's sound manager is playing.
 */
namespace Star.ADV
{
	public class ADVTextVoiceTagEnd : ADVTextTag
	{
		public ADVTextVoiceTagEnd(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_voice, eTagType.RangeEnd)
		{
		}

		protected override void Exec(string[] args)
		{
			m_Player.SoundManager.StopAllVOICE();
		}
	}
}
