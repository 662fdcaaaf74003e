/*
 * Non-generic serializable RangePare over Float2, forwarding min and max to base.
 */
namespace Galvitia
{
	[System.Serializable]
	public class RangePareVector2 : RangePare<Float2>
	{
		public RangePareVector2()
		{}

		public RangePareVector2(Float2 min,Float2 max) : base(min,max)
		{
		}
	}
}
