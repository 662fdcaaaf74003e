/*
 * Non-generic serializable RangeValue over Float3, adding nothing to the base.
 */
namespace Galvitia
{
	[System.Serializable]
	public class RangeValueVector3 : RangeValue<Float3>
	{
	}
}
