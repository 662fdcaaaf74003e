/*
 * Non-generic serializable RangePare over Float3, forwarding min and max to base.
 */
namespace Galvitia
{
	[System.Serializable]
	public class RangePareVector3 : RangePare<Float3>
	{
		public RangePareVector3()
		{}

		public RangePareVector3(Float3 min,Float3 max) : base(min,max)
		{
		}
	}
}
