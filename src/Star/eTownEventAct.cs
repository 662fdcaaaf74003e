/*
 * Seventeen town event acts numbered 0 to 16 in declaration order, from ReFlesh to Rebind.
 */
namespace Star
{
	public enum eTownEventAct
	{
		ReFlesh,
		ChangeObject,
		ChangeModel,
		StepIn,
		StepOut,
		ReBuildMaker,
		OpenSelectUI,
		CloseSelectUI,
		SelectTouch,
		SelectOff,
		MenuMode,
		PlayEffect,
		CompleteOpen,
		StateChange,
		MovePos,
		LinkCutPos,
		Rebind,
	}
}
