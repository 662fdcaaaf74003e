/*
 * A range start tag that plays the emotion named by args[1] at the face of the character named by
 * args[0].
 */
namespace Star.ADV
{
	public class ADVTextEmotionTag : ADVTextTag
	{
		public ADVTextEmotionTag(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_emo, eTagType.RangeStart)
		{
		}

		protected override void Exec(string[] args)
		{
			m_Player.PlayEmotion(args[0], args[1], eADVEmotionPosition.CharaFace);
		}
	}
}
