/*
 * Specializes RangePare for Float4 endpoints; Clone returns a new instance made by the copy
 * constructor, which forwards this to the base.
 */
using UnityEngine;


namespace Galvitia
{
	[System.Serializable]
	public class RangePareVector4 : RangePare<Float4>
	{
		public RangePareVector4()
		{}

		public RangePareVector4(Float4 min,Float4 max) : base(min,max)
		{
		}

		public RangePareVector4(RangePareVector4 v) : base(v)
		{
		}

		public RangePareVector4 Clone()
		{
			RangePareVector4 r = new RangePareVector4(this);
			return r;
		}
	}
}
