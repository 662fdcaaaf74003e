/*
 * Non-generic serializable RangeValue over Float4, adding nothing to the base.
 */
namespace Galvitia
{
	[System.Serializable]
	public class RangeValueVector4 : RangeValue<Float4>
	{
	}
}
