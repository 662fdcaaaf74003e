/*
 * Opens a voice range; when executed, it plays the voice named by the tag's first two arguments.
 */
namespace Star.ADV
{
	public class ADVTextVoiceTag : ADVTextTag
	{
		public ADVTextVoiceTag(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_voice, eTagType.RangeStart)
		{
		}

		protected override void Exec(string[] args)
		{
			m_Player.PlayVoice(args[0], args[1]);
		}
	}
}
