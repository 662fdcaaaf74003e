/*
 * A single tag that moves character args[0] to stand position args[1] along a linear curve;
 * args[1] goes through int.Parse, which throws on a non-number.
 */
namespace Star.ADV
{
	public class ADVTextMoveTag : ADVTextTag
	{
		public ADVTextMoveTag(ADVPlayer player, ADVParser parser) : base(player, parser, ADVParser.EventType.event_move, eTagType.Single)
		{
		}

		protected override void Exec(string[] args)
		{
			m_Player.StandPicManager.SetChara(args[0], (eADVStandPosition)int.Parse(args[1]), 0f, ToFloat(args, 2, 0f), eADVCurveType.Linear);
		}
	}
}
