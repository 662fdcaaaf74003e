/*
 * Non-generic serializable RangeValue over f32, adding nothing to the base.
 */
namespace Galvitia
{
	[System.Serializable]
	public class RangeValueFloat : RangeValue<f32>
	{
	}
}
