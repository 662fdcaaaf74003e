/*
 * Non-generic serializable RangePare over s32, forwarding min and max to base.
 */
namespace Galvitia
{
	[System.Serializable]
	public class RangePareInt : RangePare<s32>
	{
		public RangePareInt()
		{}

		public RangePareInt(s32 min,s32 max) : base(min,max)
		{
		}
	}
}
