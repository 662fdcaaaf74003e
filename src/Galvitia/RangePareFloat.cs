/*
 * Non-generic serializable RangePare over f32, forwarding min and max to base.
 */
namespace Galvitia
{
	[System.Serializable]
	public class RangePareFloat : RangePare<f32>
	{
		public RangePareFloat()
		{}

		public RangePareFloat(f32 min,f32 max) : base(min,max)
		{
		}
	}
}
