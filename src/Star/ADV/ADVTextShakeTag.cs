/*
 * A range start tag that shakes the whole screen; radius, cycle and time come from args 0 to 2 via
 * ToFloat, paired with 10f, 0.05f and 0.5f.
 */
namespace Star.ADV
{
	public class ADVTextShakeTag : ADVTextTag
	{
		public ADVTextShakeTag(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_shake, eTagType.RangeStart)
		{
		}

		protected override void Exec(string[] args)
		{
			m_Player.ShakeAll(ToFloat(args, 0, 10f), ToFloat(args, 1, 0.05f), ToFloat(args, 2, 0.5f));
		}
	}
}
