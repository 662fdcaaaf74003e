/*
 * Non-generic serializable RangeValue over Float2, adding nothing to the base.
 */
namespace Galvitia
{
	[System.Serializable]
	public class RangeValueVector2 : RangeValue<Float2>
	{
	}
}
