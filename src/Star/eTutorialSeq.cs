/*
 * Tutorial steps numbered 0 to 7 in declaration order, with Finish at 7 after every other step.
 */
namespace Star
{
	public enum eTutorialSeq
	{
		ADVPrologueIntro2Played_NextIsQuestLogSet = 0,
		ADVPrologueEndPlayed,
		SignupComplete_NextIsPresentGet,
		PresentGot_NextIsADVGachaPrevPlay,
		ADVGachaPrevPlayed_NextIsGachaPlay,
		GachaPlayed_NextIsGachaDecide,
		GachaDecided_NextIsADVGachaAfterPlay,
		Finish,
	}
}
