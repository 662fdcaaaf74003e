/*
 * Non-generic serializable RangeValue over s32, adding nothing to the base.
 */
namespace Galvitia
{
	[System.Serializable]
	public class RangeValueInt : RangeValue<s32>
	{
	}
}
