/*
 * Five touch steps numbered 0 to 4, with RayCheck after Cancel.
 */
namespace Star
{
	public enum eTouchStep
	{
		Begin,
		Drag,
		End,
		Cancel,
		RayCheck,
	}
}
